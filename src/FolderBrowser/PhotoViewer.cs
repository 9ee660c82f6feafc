/*
 * Drives the single-photo view: it loads images for the current Photo in two stages and keeps the
 * zoom and pan model, metadata and histogram in step with them. Reading BitmapSource starts a
 * thumbnail load and, when full resolution is enabled, a preview load; their callbacks store the
 * result, resize the ZoomPanViewModel and raise BitmapSource again so the binding picks up the
 * better image. When the preview arrives, the next photo in the project's unsorted list is
 * requested as well. Mouse input reaches the zoom model through ZoomByWheel, or BeginPan followed
 * by ContinuePan, which pans or zooms depending on InteractionMode.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Renmelor.Pixort.Core;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Caching;
using Rotation = Renmelor.Pixort.DomainModel.Rotation;

namespace FolderBrowser
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    public class PhotoViewer : HighlightableItem
    {
        private readonly IThumbnailProvider _imageLoader;
        private readonly Project _project;
        /// <summary>
        /// Preview result; once set, BitmapSource returns it ahead of _temporaryImage.
        /// </summary>
        private ImageData _image;
        /// <summary>
        /// Thumbnail result, shown only until _image arrives.
        /// </summary>
        private ImageData _temporaryImage;
        private bool _isFullscreen;
        /// <summary>
        /// Drag-start position, pan and zoom captured by BeginPan so ContinuePan measures from the
        /// start of the drag.
        /// </summary>
        private Point _lastPosition;
        private Point _lastPan;
        private double _lastZoom;
        /// <summary>
        /// Photo with a thumbnail request in flight, so repeated BitmapSource reads do not issue
        /// the same request again; SetNextPhoto clears it.
        /// </summary>
        private Photo _nextPhoto;
        /// <summary>
        /// Same guard for the preview request; SetNextFullResPhoto clears it.
        /// </summary>
        private Photo _nextFullResPhoto;
        private Visibility _metadataWidgetVisibility = Visibility.Visible;
        private Visibility _histogramWidgetVisibility = Visibility.Visible;
        private bool _isFullResEnabled = true;
        private bool _isMetadataAndHistogramEnabled = true;
        private ThumbnailState _interactionMode;

        public PhotoViewer(IThumbnailProvider imageLoader, Project project)
        {
            _imageLoader = imageLoader;
            _project = project;

            ImageZoomTransformer = new ZoomPanViewModel();
            ZoomIndicatorModel = new ImageViewportModel(ImageZoomTransformer);
            MetadataControlModel = new TagCollectionViewModel();
            HistogramControlModel = new HistogramViewModel();

            // Listening to its own notifications lets a RotationAngle change, raised by the base
            // class, reach the zoom model's Rotation.
            PropertyChanged += OnPhotoWidgetModelPropertyChanged;
        }

        public override BitmapSource BitmapSource
        {
            get
            {
                // If there is a Photo, and a Temporary image, tell the Repository to use this Photo. 
                // Once the Repository gets the full resolution Photo, it automatically replaces the temp image.

                if (Photo != null)
                {
                    // Loading is started from the getter: after Photo is set both images are null,
                    // so the first read requests the thumbnail and returns null; its callback
                    // stores the thumbnail and raises BitmapSource, and the next read returns it.
                    if (_image == null)
                    {
                        if (_temporaryImage == null && _nextPhoto != Photo)
                        {
                            _nextPhoto = Photo;
                            _imageLoader.LoadThumbnailAsync(Photo, SetNextPhoto);
                        }

                        // The preview is requested even while a thumbnail is shown; with
                        // IsFullResEnabled false the thumbnail stays the final image.
                        if (_nextFullResPhoto != Photo && IsFullResEnabled)
                        {
                            _nextFullResPhoto = Photo;
                            _imageLoader.LoadPreviewAsync(Photo, SetNextFullResPhoto);
                        }
                    }

                    if (_image != null)
                    {
                        return _image.BitmapSource;
                    }

                    if (_temporaryImage != null)
                    {
                        return _temporaryImage.BitmapSource;
                    }

                    return null;
                }

                return null;
            }
        }


        public ZoomPanViewModel ImageZoomTransformer { get; private set; }

        public ImageViewportModel ZoomIndicatorModel { get; private set; }

        public Visibility MetadataWidgetVisibility
        {
            get
            {
                return _metadataWidgetVisibility;
            }
            set
            {
                if (value == _metadataWidgetVisibility)
                {
                    return;
                }

                _metadataWidgetVisibility = value;
                OnPropertyChanged("MetadataWidgetVisibility");
            }
        }

        public Visibility HistogramWidgetVisibility
        {
            get
            {
                return _histogramWidgetVisibility;
            }
            set
            {
                if (value == _histogramWidgetVisibility)
                {
                    return;
                }

                _histogramWidgetVisibility = value;
                OnPropertyChanged("HistogramWidgetVisibility");
            }
        }

        public bool IsFullResEnabled
        {
            get
            {
                return _isFullResEnabled;
            }
            set
            {
                // No reload happens here; the flag is checked on the next BitmapSource read while
                // no preview is held.
                _isFullResEnabled = value;
                OnPropertyChanged("IsFullResEnabled");
            }
        }

        public bool IsMetadataAndHistogramEnabled
        {
            get
            {
                return _isMetadataAndHistogramEnabled;
            }
            set
            {
                _isMetadataAndHistogramEnabled = value;
                OnPropertyChanged("IsMetadataAndHistogramEnabled");
            }
        }


        public ICommand ToggleMetadataCommand { get; set; }
        public ICommand ToggleHistogramCommand { get; set; }
        public ICommand FullscreenCommand { get; set; }
        public ICommand RotateCcwCommand { get; set; }
        public ICommand RotateCwCommand { get; set; }
        public ICommand OpenExternalCommand { get; set; }

        public TagCollectionViewModel MetadataControlModel { get; private set; }

        public HistogramViewModel HistogramControlModel { get; private set; }

        public bool IsFullScreen
        {
            get { return _isFullscreen; }
            // No change notification is raised, so bindings to this and to
            // NonFullscreenControlsVisibility see a new value only when they next re-read it.
            set { _isFullscreen = value; }
        }

        public Visibility NonFullscreenControlsVisibility
        {
            get
            {
                return IsFullScreen ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public ThumbnailState InteractionMode
        {
            get
            {
                return _interactionMode;
            }
            set
            {
                // ContinuePan pans when this is Active, zooms when it is Disabled, and does
                // nothing otherwise.
                _interactionMode = value;
            }
        }

        private void OnPhotoWidgetModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RotationAngle")
            {
                // Enum.Parse accepts a numeric string, so the angle maps back to the Rotation
                // value with that integer; the invariant culture keeps the digits free of
                // culture-specific formatting.
                ImageZoomTransformer.Rotation = (Rotation) Enum.Parse(typeof(Rotation), ((int) RotationAngle).ToString(CultureInfo.InvariantCulture));
            }
        }

        protected override void ClearLoadedImages()
        {
            // Called by the base Photo setter before it raises BitmapSource, so the next read
            // starts loading for the new photo.
            _image = null;
            _temporaryImage = null;
        }

        private void SetNextPhoto(Photo photo, ImageData image)
        {
            // Callbacks can arrive after Photo has changed; results for a photo no longer shown
            // are dropped.
            if (photo != Photo)
            {
                return;
            }

            // The first thumbnail kept wins; later thumbnail callbacks for the same photo are
            // ignored.
            if (_temporaryImage != null)
            {
                return;
            }

            if (image.IsEmpty)
            {
                return;
            }

            _temporaryImage = image;
            _nextPhoto = null;
            // If the preview is already shown, the thumbnail must not reset the size or redisplay,
            // though its metadata is still used.
            if (_image == null)
            {
                // SuspendScaling is set while the thumbnail sizes the view and cleared once the
                // preview does.
                ImageZoomTransformer.SuspendScaling = true;
                ImageZoomTransformer.ImageSize = new Size(_temporaryImage.BitmapSource.PixelWidth, _temporaryImage.BitmapSource.PixelHeight);
                OnPropertyChanged("BitmapSource");
            }

            MetadataControlModel.Metadata = image.Metadata;
        }

        private void SetNextFullResPhoto(Photo photo, ImageData image)
        {
            if (photo != Photo)
            {
                return;
            }

            // Reference comparison: a repeat callback carrying the same ImageData object is
            // ignored.
            if (_image == image)
            {
                return;
            }

            if (image.IsEmpty)
            {
                return;
            }
            
            _image = image;
            _nextFullResPhoto = null;
            ImageZoomTransformer.SuspendScaling = false;
            ImageZoomTransformer.ImageSize = new Size(_image.BitmapSource.PixelWidth, _image.BitmapSource.PixelHeight);
            // Only the preview is given to the histogram model, never the thumbnail.
            HistogramControlModel.Image = image.BitmapSource;
            OnPropertyChanged("BitmapSource");

            // When fullres photo is loaded preload next photo
            var photos = _project.UnsortedPhotos.ToList();
            var photoIndex = photos.IndexOf(photo);
            // The result is ignored by the empty callback; the request only asks the provider to
            // load the neighbour ahead. With 5 photos and the current one at index 4, or absent at
            // -1, nothing is requested.
            if (photoIndex >= 0 && photoIndex < photos.Count - 1)
            {
                _imageLoader.LoadPreviewAsync(photos[photoIndex + 1], (p, i) => { });
            }
        }

        public void ZoomByWheel(int delta, Point curPosition)
        {
            // Delta is measured in increments of 120
            // We'll say that 4 scroll wheel clicks = full zoom
            var deltaZoomFactor = (delta / 120.0) / 4.0;

            // One notch (delta 120) adds 0.25 to the zoom factor; delta -240 subtracts 0.5.
            Zoom(curPosition, ImageZoomTransformer.ZoomFactor, ImageZoomTransformer.PanFactor, deltaZoomFactor);
        }

        /// <summary>
        /// Keeps the image point under the cursor fixed: it finds the cursor's normalized position
        /// under the old zoom and pan, locates that point in the image scaled to the new zoom, and
        /// turns the distance from the cursor into a pan factor by dividing by the overflow.
        /// </summary>
        private void Zoom(Point curPosition, double lastZoomFactor, Point lastPanFactor, double deltaZoomFactor)
        {
            // Based on the mouse position, determine the image pixel where the zoom will center
            var transformForLastZoomFactor = new ImageViewMetrics(ImageZoomTransformer.ImageSize, ImageZoomTransformer.ControlSize, lastZoomFactor, lastPanFactor, ImageZoomTransformer.Rotation, false);
            // Only an upper bound of 1.0 is applied here.
            var newZoomFactor = Math.Min(1.0, lastZoomFactor + deltaZoomFactor);
            ImageZoomTransformer.ZoomFactor = newZoomFactor;
            // Zero pan so ScaledImageSize and Overflow describe the new zoom alone.
            var transformForNewZoomFactor = new ImageViewMetrics(ImageZoomTransformer.ImageSize, ImageZoomTransformer.ControlSize, ImageZoomTransformer.ZoomFactor, new Point(0, 0), ImageZoomTransformer.Rotation, false);
            var controlRatio = transformForLastZoomFactor.ToNormalizedPoint(curPosition);
            var newControlSize = transformForNewZoomFactor.ScaledImageSize;

            // Example: ratio (0.5, 0.5) on a 2000x1000 scaled image gives target (1000, 500); with
            // the cursor at (400, 300) the difference is (600, 200), and with Overflow (1200, 400)
            // the pan becomes (0.5, 0.5).
            var newTranslateTargetX = newControlSize.Width * controlRatio.X;
            var newTranslateTargetY = newControlSize.Height * controlRatio.Y;

            var translateDiffX = newTranslateTargetX - curPosition.X;
            var translateDiffY = newTranslateTargetY - curPosition.Y;

            // Overflow is the amount the scaled image exceeds the control. An axis without overflow
            // is centred, so its pan is 0.
            var panIncX = transformForNewZoomFactor.Overflow.X > 0 ? translateDiffX / transformForNewZoomFactor.Overflow.X : 0;
            var panIncY = transformForNewZoomFactor.Overflow.Y > 0 ? translateDiffY / transformForNewZoomFactor.Overflow.Y : 0;
            ImageZoomTransformer.PanFactor = new Point(panIncX, panIncY);
        }

        public void BeginPan(Point point)
        {
            _lastPosition = point;
            // Snapshots taken so each ContinuePan computes from the drag start instead of
            // accumulating per-move changes.
            _lastPan = ImageZoomTransformer.PanFactor;
            _lastZoom = ImageZoomTransformer.ZoomFactor;
        }

        public void ContinuePan(Point point)
        {
            var diff = point - _lastPosition;
            if (InteractionMode == ThumbnailState.Active)
            {
                // ConvertPanDelta turns the pixel drag into pan-factor units, added to the pan at
                // drag start.
                var previousDiff = ImageZoomTransformer.ConvertPanDelta(diff);
                var pan = _lastPan + previousDiff;
                ImageZoomTransformer.PanFactor = pan;
            }
            else if (InteractionMode == ThumbnailState.Disabled)
            {
                // Vertical drag zooms around the drag start point: dragging up 300 px in a 600
                // px-high control gives -2.0 * -300 / 600 = +1.0 zoom.
                var controlRatioY = -2.0 * diff.Y/ImageZoomTransformer.ControlSize.Height;
                Zoom(_lastPosition, _lastZoom, _lastPan, controlRatioY);
            }
        }
    }
}
