using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Renmelor.Pixort.DomainModel;

namespace FolderBrowser
{
    /// <summary>
    /// The computed fit size and orientation data for an image given its control 
    /// bounds.
    /// </summary>
    public class ImageViewMetrics
    {
        readonly Size _ImageSize;
        readonly Size _ControlSize;
        readonly double _ZoomFactor;
        readonly Point _PanFactor;
        readonly bool _SuspendScaling;
        readonly Rotation _Rotation;

        /// <summary>
        /// Constructs a new ImageViewMetrics from its required parameters.
        /// </summary>
        /// <param name="imageSize">The actual, unrotated size of the image.</param>
        /// <param name="controlSize">The current bounds of the control.</param>
        /// <param name="zoomFactor">The floating-point linear zoom factor.</param>
        /// <param name="panFactor">The floating-point pan translation factor.</param>
        /// <param name="rotation">The degree of rotation for the image.</param>
        /// <param name="suspendScaling">Flag to disable scaling in fit-image mode.</param>
        public ImageViewMetrics(Size imageSize, 
                        Size controlSize,
                        double zoomFactor,
                        Point panFactor,
                        Rotation rotation,
                        bool suspendScaling = false)
        {
            _ImageSize = imageSize;
            _ControlSize = controlSize;
            _ZoomFactor = zoomFactor;
            _PanFactor = panFactor;
            _Rotation = rotation;
            _SuspendScaling = suspendScaling;
        }

        /// <summary>
        /// The scaling favtors computed for image vs. control - in each dimension - so far.
        /// </summary>
        public Point ScaleRatio
        {
            get
            {
                return new Point(RotatedImageSize.Width / _ControlSize.Width,
                                 RotatedImageSize.Height/ _ControlSize.Height);
            }
        }

        /// <summary>
        /// The raw single best scale factor based on the image-control ratios.
        /// </summary>
        public double MaxRatio
        {
            get
            {
                return Math.Max(ScaleRatio.X, ScaleRatio.Y);
            }
        }

        /// <summary>
        /// The resulting zoom factor based on the current linear zoom factor.
        /// </summary>
        public double EffectiveZoom
        {
            get
            {
                // Zoom 0 gives 1 (the image exactly fits) and zoom 1 gives MaxRatio (one screen
                // pixel per image pixel); for MaxRatio 4 and zoom 0.5 the result is 2.5.
                double factoredZoom = (1d + (MaxRatio - 1) * _ZoomFactor);
                // Below a ratio of 1 the image is smaller than the control, so it is kept at its
                // own pixel size rather than stretched.
                if (MaxRatio < 1d) // don't enlarge images
                    factoredZoom = MaxRatio;
                // Suspended scaling wins over both rules above, so the image always fits the
                // control.
                if (_SuspendScaling)
                    factoredZoom = 1d;  // fit the whole image in the window regardless of scale
                return factoredZoom;
            }
        }

        /// <summary>
        /// The size of the image rotated as specified.
        /// </summary>
        public Size RotatedImageSize
        {
            get
            {
                // The Rotation value is taken as degrees, so the enum's integer values must equal
                // the angle.
                double   angle = (2.0 * Math.PI * (int)_Rotation / 360.0);
                // This is the bounding box of the rotated rectangle; at 90 or 270 degrees width
                // and height swap, so 400x300 becomes 300x400.
                double showX = Math.Abs(_ImageSize.Width * Math.Cos(angle)) +
                               Math.Abs(_ImageSize.Height * Math.Sin(angle));
                double showY = Math.Abs(_ImageSize.Width * Math.Sin(angle)) +
                               Math.Abs(_ImageSize.Height * Math.Cos(angle));
                return new Size(showX, showY);
            }
        }

        /// <summary>
        /// The size of the image recomputed for zoom while maintaining aspect ratio.
        /// </summary>
        public Size ScaledImageSize
        {
            get
            {
                // A zero rotated height gives an infinite ratio here.
                double ratio = RotatedImageSize.Width/RotatedImageSize.Height;
                double factor = EffectiveZoom;
                // The dimension that overflows the control more is the one matched to the control,
                // so the other dimension stays inside it at zoom 0.
                if (ScaleRatio.X > ScaleRatio.Y)
                    return new Size(_ControlSize.Width * factor, _ControlSize.Width * factor / ratio);
                else
                    return new Size(_ControlSize.Height * factor * ratio, _ControlSize.Height * factor);
            }
        }

        /// <summary>
        /// The amount of space that the image must occupy based on its fit size and the
        /// control bounds.
        /// </summary>
        public Vector Overflow
        {
            get
            {
                // Overflow is never negative; a dimension that fits yields 0, which ImageOffset
                // uses to choose centring over panning.
                double extraX = Math.Max(0, this.ScaledImageSize.Width - _ControlSize.Width);
                double extraY = Math.Max(0, this.ScaledImageSize.Height - _ControlSize.Height);
                return new Vector(extraX, extraY);
            }
        }

        /// <summary>
        /// The actual top-left anchor bounds to render the image at.
        /// </summary>
        public Vector ImageOffset
        {
            get
            {
                Vector result = new Vector();
                Size fit = this.ScaledImageSize;

                // Pan 0 shows the left or top edge and pan 1 the far edge; a 1000-wide fit in a
                // 600-wide control gives offsets from 0 down to -400.
                if (this.Overflow.X > 0)
                    result.X = -this.Overflow.X * _PanFactor.X;
                else
                    result.X = _ControlSize.Width / 2 - fit.Width / 2;

                if (this.Overflow.Y > 0)
                    result.Y = -this.Overflow.Y * _PanFactor.Y;
                else
                    result.Y = _ControlSize.Height / 2 - fit.Height / 2;

                return result;
            }
        }

        /// <summary>
        /// Transformation from the given pixel coordinate within the control (panned)
        /// into relative coordinate.
        /// </summary>
        /// <param name="clickedAt">The absolute coordinate within the control being clicked.</param>
        public Point ToNormalizedPoint(Point clickedAt)
        {
            // Undoing the offset turns a control point into a point on the scaled image, so 0..1
            // covers the image at any pan or zoom.
            double panX = -this.ImageOffset.X;
            double panY = -this.ImageOffset.Y;

            double panClickedX = panX + clickedAt.X;
            double panClickedY = panY + clickedAt.Y;
            Size fit = this.ScaledImageSize;

            // Results fall outside 0..1 when the click lands outside the image, such as in the
            // centring margin.
            double relativeX = panClickedX / fit.Width;
            double relativeY = panClickedY / fit.Height;
            return new Point(relativeX, relativeY);
        }
    }

    /// <summary>
    /// The current transformation state of an image.
    /// </summary>
    public class ZoomPanViewModel : Renmelor.Pixort.Utility.NotifyPropertyChangedObject
    {
        #region Private Members

        double _ZoomFactor;
        Rotation _Rotation;
        /// <summary>
        /// The 1x1 defaults keep the first Recompute free of division by zero before the real sizes
        /// arrive.
        /// </summary>
        Size _OKimageSize = new Size(1d, 1d);
        Size _OKcontrolSize = new Size(1d, 1d);
        Point _PanFactor = new Point(0.0, 0.0);
        bool _SuspendScaling;
        System.Windows.Media.TransformGroup _RenderTransform = new System.Windows.Media.TransformGroup();
        #endregion Private Members

        /// <summary>
        /// Construct a new ZoomPanViewModel.
        /// </summary>
        public ZoomPanViewModel()
        {
            // Recompute runs here so that RenderTransform is valid before any property is set.
            Recompute();
        }

        public Size ControlSize
        {
            get { return _OKcontrolSize; }
            set
            {
                _OKcontrolSize = value;
                this.Recompute();
            }
        }

        public Size ImageSize
        {
            get { return _OKimageSize; }
            set
            {
                _OKimageSize = value;
                this.Recompute();
            }
        }

        public double ZoomFactor
        {
            get { return _ZoomFactor; }
            set
            {
                double factor = value;
                // Zoom is clamped to 0..1, which matches the fit-to-actual-size range that
                // EffectiveZoom expects.
                factor = Math.Max(0.0, factor);
                factor = Math.Min(1.0, factor);
                // Only a real change raises the notification and rebuilds the transform.
                if (factor != _ZoomFactor)
                { 
                    _ZoomFactor = factor;
                    this.RaisePropertyChanged("ZoomFactor");
                    this.Recompute();
                }
            }
        }

        public Point PanFactor
        {
            get { return _PanFactor; }
            set
            {
                double x = value.X;
                double y = value.Y;
                // Pan is clamped to 0..1 so the offset never goes beyond the overflow.
                x = Math.Max(0.0, x);
                x = Math.Min(1.0, x);
                y = Math.Max(0.0, y);
                y = Math.Min(1.0, y);
                Point factor = new Point(x, y);
                if (factor != _PanFactor)
                {
                    _PanFactor = factor;
                    this.RaisePropertyChanged("PanFactor");
                    this.Recompute();
                }
            }
        }

        public bool SuspendScaling 
        { 
            get { return _SuspendScaling; }
            set
            {
                _SuspendScaling = value;
                this.Recompute();
            }
        }
        
        /// <summary>
        /// The rotation to apply to this image.
        /// </summary>
        public Rotation Rotation
        {
            get { return _Rotation; }
            set
            {
                if (value != _Rotation)
                {
                    this._Rotation = value;
                    this.Recompute();
                }
            }
        }

        /// <summary>
        /// The final render transform to apply when rendering an image, via this property.
        /// </summary>
        public System.Windows.Media.TransformGroup RenderTransform
        {
            get { return _RenderTransform; }
            set
            {
                _RenderTransform = value;
                this.RaisePropertyChanged("RenderTransform");
            }
        }

        /// <summary>
        /// Each call builds a new TransformGroup rather than changing the old one, so a binding
        /// sees the change through the notification.
        /// </summary>
        void Recompute()
        {
            ImageViewMetrics fit = new ImageViewMetrics(ImageSize, ControlSize, 
                                        ZoomFactor, PanFactor, 
                                        Rotation, SuspendScaling);

            System.Windows.Media.RotateTransform r = new System.Windows.Media.RotateTransform((int)Rotation);

            // offset the image for zero image displacement from rotation
            System.Windows.Media.TranslateTransform th = new System.Windows.Media.TranslateTransform();
            // Rotating about the origin moves the image into negative coordinates; these shifts by
            // the rotated width or height bring its top-left corner back to 0,0.
            if (Rotation == Rotation.Deg90)
                th.X = fit.RotatedImageSize.Width;
            else if (Rotation == Rotation.Deg180)
            {
                th.X = fit.RotatedImageSize.Width;
                th.Y = fit.RotatedImageSize.Height;
            }
            else if (Rotation == Rotation.Deg270)
                th.Y = fit.RotatedImageSize.Height;


            // The scale is uniform because ScaledImageSize keeps the rotated aspect ratio.
            double scale = fit.ScaledImageSize.Width / fit.RotatedImageSize.Width;
            System.Windows.Media.ScaleTransform   s = new System.Windows.Media.ScaleTransform(scale, scale);

            Vector place = fit.ImageOffset;
            System.Windows.Media.TranslateTransform t = new System.Windows.Media.TranslateTransform(place.X, place.Y);


            System.Windows.Media.TransformGroup tg = new System.Windows.Media.TransformGroup();
            // The order matters: the shift is in unscaled rotated units, so it has to come before
            // the scale, and the pan offset in control pixels comes last.
            tg.Children.Add(r);    // rotate image first
            tg.Children.Add(th);   // reposition within image after rotation
            tg.Children.Add(s);    // then scale, ...
            tg.Children.Add(t);    // ...then position

            this.RenderTransform = tg;
        }

        /// <summary>
        /// Transform the given vector from one relative to absolute coordinates.
        /// </summary>
        public Vector ConvertPanDelta(Vector vectorFromPanToExtent)
        {
            ImageViewMetrics fit = new ImageViewMetrics(ImageSize, ControlSize,
                                        ZoomFactor, PanFactor,
                                        Rotation, SuspendScaling);
            // A dimension with no overflow has nothing to pan, so its delta is 0.
            return new Vector(fit.Overflow.X > 0 ? -vectorFromPanToExtent.X / fit.Overflow.X : 0,
                              fit.Overflow.Y > 0 ? -vectorFromPanToExtent.Y / fit.Overflow.Y : 0);
        }
    }

    public class PhotoGridViewModel : Renmelor.Pixort.Utility.NotifyPropertyChangedObject
    {
        #region Globals
        public const double PhotoControlSize = 80d;
        public const double PhotoControlSpacing = 10d;
        #endregion // Globals

        #region Private fields
        double _Width;
        IEnumerable<Photo> _Photos = new List<Photo>();
        #endregion // Private fields

        #region Construction
        public PhotoGridViewModel()
        {
            // Going through the setter makes the initial width raise the same notifications as
            // later changes.
            this.Width = 100;
        } 
        #endregion // Construction

        #region Public Properties
        public double Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                this.RaisePropertyChanged("Width");
                this.RecomputeAllPositions();
            }
        }

        public int ColumnCount { get { return Math.Max(1, GetColumnsForWidth(Width)); } }

        /// <summary>
        /// With no photos this gives 0 rows.
        /// </summary>
        public int RowCount { get { return (int)Math.Ceiling((double)this.Photos.Count()/(double)this.ColumnCount); } }

        public double TotalHeight { get { return GetHeightForRows(this.RowCount); } }

        public IEnumerable<Photo> Photos
        {
            get { return _Photos; }
            set
            {
                if (_Photos != value)
                {
                    // A copy is stored, so later changes to the caller's collection are not seen.
                    _Photos = value.ToList();
                    this.RaisePropertyChanged("Photos");
                    this.RecomputeAllPositions();
                }
            }
        }
        #endregion // Public Properties

        #region Helpers
        void RecomputeAllPositions()
        {
            // The counts and height are computed on demand, so notifying them is all that a
            // recompute needs.
            this.RaisePropertyChanged("ColumnCount");
            this.RaisePropertyChanged("RowCount");
            this.RaisePropertyChanged("TotalHeight");
        }

        public static double GetHeightForRows(int rows)
        {
            // n cells have n-1 gaps, so 3 rows give 80*3+10*2 = 260. Zero rows give -10.
            return PhotoControlSize * rows + PhotoControlSpacing * (rows - 1);
        }

        public static int GetColumnsForWidth(double w)
        {
            // Adding one spacing accounts for the last column having no trailing gap: a width of
            // 170 gives (170+10)/90 = 2 columns.
            return (int)Math.Floor((w + PhotoControlSpacing) / (PhotoControlSize + PhotoControlSpacing));
        }

        public static double GetWidthForColumns(int count)
        {
            // Unlike the height formula, this counts a trailing gap per column, so 2 columns give
            // 180.
            return count * (PhotoControlSize + PhotoControlSpacing);
        }

        public static int GetRowsForHeight(double yPos)
        {
            return (int)Math.Floor(yPos / (PhotoControlSize + PhotoControlSpacing));
        }

        #endregion // Helpers
    }

}
