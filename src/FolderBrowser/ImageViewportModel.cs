/*
 * Works out the picture for a small overview of the zoomed and panned image. It shows a frame with
 * the whole image fitted into a ControlWidth × ControlHeight area, and a rectangle inside that
 * frame marking the visible part. The constructor subscribes to every PropertyChanged of the
 * ZoomPanViewModel. Each change rebuilds an ImageViewMetrics from the model's image size, control
 * size, zoom, pan, rotation and scaling flag, and republishes six notifying properties. Setting
 * ControlWidth or ControlHeight does not recompute anything, so new values take effect only at the
 * next model change.
 */
using System;
using System.Windows;
using Renmelor.Pixort.Core;
using Renmelor.Pixort.Utility;

namespace FolderBrowser
{
    public class ImageViewportModel : NotifyPropertyChangedObject
    {
        private readonly ZoomPanViewModel _model;

        private double _imageFrameHeight;
        private double _imageFrameWidth;
        private double _viewportFrameHeight;
        private double _viewportFrameWidth;
        private double _viewportFrameLeft;
        private double _viewportFrameTop;

        /// <summary>
        /// Computes once right away, so all six properties hold values before the model first
        /// changes.
        /// </summary>
        public ImageViewportModel(ZoomPanViewModel model)
        {
            // These defaults give a 100 × 100 area until the view sets its real size.
            ControlWidth = ControlHeight = 100;

            _model = model;
            model.PropertyChanged += HandleModelPropertyChanged;

            RecalculateViewportParams();
        }

        public double ControlWidth { get; set; }

        public double ControlHeight { get; set; }

        public double ImageFrameHeight
        {
            get { return _imageFrameHeight; }
            set
            {
                _imageFrameHeight = value;
                OnPropertyChanged(nameof(ImageFrameHeight));
            }
        }

        public double ImageFrameWidth
        {
            get { return _imageFrameWidth; }
            set
            {
                _imageFrameWidth = value;
                OnPropertyChanged(nameof(ImageFrameWidth));
            }
        }

        public double ViewportFrameHeight
        {
            get { return _viewportFrameHeight; }
            set
            {
                _viewportFrameHeight = value;
                OnPropertyChanged(nameof(ViewportFrameHeight));
            }
        }

        public double ViewportFrameWidth
        {
            get { return _viewportFrameWidth; }
            set
            {
                _viewportFrameWidth = value;
                OnPropertyChanged(nameof(ViewportFrameWidth));
            }
        }

        public double ViewportFrameLeft
        {
            get { return _viewportFrameLeft; }
            set
            {
                _viewportFrameLeft = value;
                OnPropertyChanged(nameof(ViewportFrameLeft));
            }
        }

        public double ViewportFrameTop
        {
            get { return _viewportFrameTop; }
            set
            {
                _viewportFrameTop = value;
                OnPropertyChanged(nameof(ViewportFrameTop));
            }
        }

        private void HandleModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RecalculateViewportParams();
        }

        private void RecalculateViewportParams()
        {
            var trans = new ImageViewMetrics(_model.ImageSize, _model.ControlSize, _model.ZoomFactor, _model.PanFactor, _model.Rotation, _model.SuspendScaling);
            
            // This is the aspect ratio of the image as rotated, so the frame follows the image's
            // displayed orientation.
            var imageRatio = trans.RotatedImageSize.Width/trans.RotatedImageSize.Height;
            // This uses the model's control size, not ControlWidth/ControlHeight, so the rectangle
            // has the shape of the main view; for an 800 × 600 view, a rectangle 25 wide is 18.75
            // high.
            var cntrlRatio = _model.ControlSize.Width / _model.ControlSize.Height;

            // This is the fraction of the scaled image scrolled off the left or top edge; an
            // offset of -200 on a scaled width of 800 gives 0.25, so a 100-wide frame puts the
            // rectangle's left at 25.
            var posRatioX = -trans.ImageOffset.X/trans.ScaledImageSize.Width;
            var posRatioY = -trans.ImageOffset.Y/trans.ScaledImageSize.Height;

            var zoomFactor = trans.EffectiveZoom;

            double viewportFrameHeight;
            double viewportFrameWidth;
            double viewportFrameLeft;
            double viewportFrameTop;

            // An image wider than the control fills its width, a narrower one its height; the
            // viewport is the fitted side divided by the zoom, so 100 at zoom 4 gives 25.
            if (imageRatio >= ControlWidth/ControlHeight)
            {
                ImageFrameWidth = 1*ControlWidth;
                ImageFrameHeight = ImageFrameWidth/imageRatio;

                viewportFrameWidth = 1*ControlWidth/(zoomFactor);
                viewportFrameHeight = viewportFrameWidth/cntrlRatio;
                viewportFrameLeft = posRatioX*ControlWidth;
                // Scaling by ControlWidth/imageRatio, the frame height, keeps top in the same
                // units as the frame.
                viewportFrameTop = posRatioY*ControlWidth/imageRatio;
            }
            else
            {
                ImageFrameHeight = ControlHeight;
                ImageFrameWidth = ImageFrameHeight*imageRatio;

                viewportFrameHeight = ControlHeight/(zoomFactor);
                viewportFrameWidth = viewportFrameHeight*cntrlRatio;
                viewportFrameLeft = posRatioX*ControlHeight*imageRatio;
                viewportFrameTop = posRatioY*ControlHeight;
            }

            // A positive offset, where the image sits inside the view, gives a negative ratio, and
            // clamping pins the rectangle to the frame's edge.
            viewportFrameLeft = Math.Max(0, viewportFrameLeft);
            viewportFrameTop = Math.Max(0, viewportFrameTop);
            // The right and bottom edges are clipped to the frame, and the sizes are taken back
            // from the clipped edges; for left 80, width 30 and a frame 100 wide, the width
            // becomes 20.
            var maxWidth = Math.Min(ImageFrameWidth, viewportFrameLeft + viewportFrameWidth);
            var maxHeight = Math.Min(ImageFrameHeight, viewportFrameTop + viewportFrameHeight);

            ViewportFrameLeft = viewportFrameLeft;
            ViewportFrameTop = viewportFrameTop;
            ViewportFrameWidth = maxWidth - viewportFrameLeft;
            ViewportFrameHeight = maxHeight - viewportFrameTop;
        }
    }
}
