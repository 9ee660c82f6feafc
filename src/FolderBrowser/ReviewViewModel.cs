/*
 * Keeps the grid of per-photo viewer models for the project's selected photos, showing at most
 * MaxControlCount of them. When the project or its model changes, RunProcessAccordingToMode works
 * out grid columns and rows from thumbnail sizes. It keeps the viewers of photos that are still
 * shown and creates image or video viewers for new ones. It then makes sure a valid photo is
 * focused and highlights it. All image viewers share one zoom handler, so zooming or panning one
 * copies its ZoomFactor and PanFactor to the others. Interaction mode and metadata and histogram
 * visibility are pushed down to every image viewer whenever they change or the viewers are
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Renmelor.Pixort.DomainModel;
using Caching;

namespace FolderBrowser
{
    public class ReviewViewModel : ProjectBoundModel
    {
        // Fields

        private readonly IWorkspace _application;
        /// <summary>
        /// Used twice: to fetch a thumbnail for each photo when sizing the grid, and as the loader
        /// handed to each new PhotoViewer.
        /// </summary>
        private readonly IThumbnailProvider _imageLoader;

        /// <summary>
        /// True only while OnImageZoomTransformerPropertyChanged copies zoom and pan to the other
        /// viewers, so change events raised by those copies are ignored rather than spread again.
        /// </summary>
        private bool _isUpdatingZoomOrPan;
        private bool _areMetadataWidgetsVisible;
        private int _hiddenPhotoWarningNumber;
        private int _maxFullresCount;
        private int _columnCount;
        private int _rowCount;
        private int _maxControlCount;
        private ICommand _toggleMetadataCommand;
        private ICommand _toggleHistogramCommand;
        /// <summary>
        /// Starts empty rather than null so the first layout pass, highlighting and mode pushing
        /// can enumerate it without a null check.
        /// </summary>
        private IEnumerable<HighlightableItem> _reviewPhotoControlModels = new List<HighlightableItem>();
        private ThumbnailState _interactionMode;
        private ICommand _fullscreenCommand;
        private double _canvasWidth;
        private double _canvasHeight;
        private bool _areHistogramWidgetsVisible = true;
        private Visibility _hiddenPhotoWarningVisibility = Visibility.Collapsed;
        /// <summary>
        /// One manager is shared by every VideoViewModel this instance creates.
        /// </summary>
        private readonly VideoFrameGrabberManager _frameGrabberManager = new VideoFrameGrabberManager();

        public ReviewViewModel(IWorkspace application, IThumbnailProvider imageLoader)
        {
            // Runs before _application is assigned, but the setter only walks
            // ReviewPhotoControlModels, which is still the empty list here, so no viewer is
            // touched.
            InteractionMode = ThumbnailState.Default;
            // A 1 by 1 canvas is the starting size. Setting these properties later does not
            // trigger a relayout; the new values are only read on the next SetLayoutProperties.
            CanvasWidth = CanvasHeight = 1;

            // Ctor confgn
            _application = application;
            // Only FocusedPhoto changes are acted on; see OnApplicationPropertyChanged.
            _application.PropertyChanged += OnApplicationPropertyChanged;

            // With these values, the first 6 viewers load full resolution, metadata and histogram
            // are enabled only when 6 or fewer photos are shown, and at most 8 viewers exist.
            MaxFullresCount = 6;
            MaxControlCount = 8;
            _imageLoader = imageLoader;

            // Commands
            BuildCommands();
        }

        public int MaxFullresCount
        {
            get { return _maxFullresCount; }
            set { _maxFullresCount = value; }
        }

        public int ColumnCount
        {
            get { return _columnCount; }
            private set { _columnCount = value; }
        }

        public int RowCount
        {
            get { return _rowCount; }
            private set { _rowCount = value; }
        }

        public ICommand ToggleMetadataCommand
        {
            get { return _toggleMetadataCommand; }
            private set { _toggleMetadataCommand = value; }
        }

        public ICommand ToggleHistogramCommand
        {
            get { return _toggleHistogramCommand; }
            private set { _toggleHistogramCommand = value; }
        }

        // Regarding interaction modes
        public ThumbnailState InteractionMode
        {
            get { return _interactionMode; }
            // Raises change notifications for IsPanMode and IsZoomMode, since both are derived
            // from this value. No notification is raised for InteractionMode itself.
            set
            {
                _interactionMode = value;
                SetControlsToCorrectInteractionMode();

                OnPropertyChanged(nameof(IsPanMode));
                OnPropertyChanged(nameof(IsZoomMode));
            }
        }

        public bool IsPanMode
        {
            // Clearing either flag resets the mode to Default whatever it was. For example, in
            // zoom mode (Disabled), setting IsPanMode to false also leaves zoom mode.
            get { return InteractionMode == ThumbnailState.Active; }
            set { InteractionMode = (value == true) ? ThumbnailState.Active : ThumbnailState.Default; }
        }

        public bool IsZoomMode
        {
            // Zoom mode is stored as ThumbnailState.Disabled.
            get { return InteractionMode == ThumbnailState.Disabled; }
            set { InteractionMode = (value == true) ? ThumbnailState.Disabled : ThumbnailState.Default; }
        }

        // Other

        public IEnumerable<HighlightableItem> ReviewPhotoControlModels
        {
            get { return _reviewPhotoControlModels; }
            private set
            {
                _reviewPhotoControlModels = value;
                RaisePropertyChanged(nameof(ReviewPhotoControlModels));
            }
        }

        public bool AreMetadataWidgetsVisible
        {
            get { return _areMetadataWidgetsVisible; }
            set
            {
                _areMetadataWidgetsVisible = value;
                // Re-applies both widget visibilities to every image viewer right away.
                OnAreMetadataOrHistogramWidgetsVisibleChanged();
            }
        }

        public bool AreHistogramWidgetsVisible
        {
            get { return _areHistogramWidgetsVisible; }
            set
            {
                _areHistogramWidgetsVisible = value;
                OnAreMetadataOrHistogramWidgetsVisibleChanged();
            }
        }

        public Visibility HiddenPhotoWarningVisibility 
        {
            get { return _hiddenPhotoWarningVisibility; }
            private set
            {
                // Equal values return early, so repeated layout passes don't raise redundant
                // notifications.
                if (value == _hiddenPhotoWarningVisibility) return;
                _hiddenPhotoWarningVisibility = value;
                RaisePropertyChanged(nameof(HiddenPhotoWarningVisibility));
            }
        }

        public int HiddenPhotoWarningNumber
        {
            get { return _hiddenPhotoWarningNumber; }
            private set
            {
                if (value == _hiddenPhotoWarningNumber) return;
                _hiddenPhotoWarningNumber = value;
                RaisePropertyChanged(nameof(HiddenPhotoWarningNumber));
            }
        }


        /// <summary>
        /// Read only when a new PhotoViewer is created, so assigning it later reaches only viewers
        /// created after that.
        /// </summary>
        public ICommand FullscreenCommand
        {
            get { return _fullscreenCommand; }
            set { _fullscreenCommand = value; }
        }

        public double CanvasWidth
        {
            get { return _canvasWidth; }
            set { _canvasWidth = value; }
        }

        public double CanvasHeight
        {
            get { return _canvasHeight; }
            set { _canvasHeight = value; }
        }

        public int MaxControlCount
        {
            get { return _maxControlCount; }
            set { _maxControlCount = value; }
        }

        // Methods

        private void BuildCommands()
        {
            ToggleMetadataCommand = new RelayCommand(ToggleMetadataCommand_OnExecuted);
            ToggleHistogramCommand = new RelayCommand(ToggleHistogramCommand_OnExecuted);
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == nameof(IWorkspace.FocusedPhoto))
            {
                UpdatePhotoHighlight();
            }
        }

        private void SetLayoutProperties()
        {
            // Get layout properties
            var takenReviewPhotos = Project.SelectedPhotos.Take(MaxControlCount).ToList();
            var takenCount = takenReviewPhotos.Count();
            // Each photo's thumbnail is fetched only to give the grid calculator its aspect; see
            // GetDisplaySize.
            var itemsWithSize = takenReviewPhotos.Select(x => new PhotoEventArgs { ImageData = _imageLoader.GetThumbnail(x), Photo = x });
            var itemsWithSizeArray = itemsWithSize.Select(x => GetDisplaySize(x)).ToArray();

            var canvasLayoutProperties = GridLayoutCalculator.CalculateGrid(CanvasWidth, CanvasHeight, itemsWithSizeArray);

            ColumnCount = canvasLayoutProperties.ColumnCount;
            RowCount = canvasLayoutProperties.RowCount;

            // The zoom handler is detached from the old viewers first; the loop below attaches it
            // again to each viewer that is kept.
            foreach (var oldViewer in ReviewPhotoControlModels.OfType<PhotoViewer>())
            {
                oldViewer.ImageZoomTransformer.PropertyChanged -= OnImageZoomTransformerPropertyChanged;
            }

            // Recreate ReviewPhotoControlModels property
            var takenReviewPhotoControlModels = new List<HighlightableItem>();
            for (var i = 0; i < takenCount; ++i)
            {
                // Find the Photo
                var rvPhoto = takenReviewPhotos.ElementAt(i);
                
                // If already present as ReviewPhotoControlModel, copy it, if not, create the ReviewPhotoControlModel
                var reviewPhotoControlModel = ReviewPhotoControlModels.FirstOrDefault(x => x.Photo == rvPhoto);
                if (reviewPhotoControlModel == null)
                {
                    // Any media kind other than Image gets a VideoViewModel, which receives none
                    // of the commands.
                    if (rvPhoto.MediaType == MediaKind.Image)
                    {
                        reviewPhotoControlModel = new PhotoViewer(_imageLoader, _application.Project)
                        {
                            Photo = rvPhoto,
                            ToggleMetadataCommand = ToggleMetadataCommand,
                            ToggleHistogramCommand = ToggleHistogramCommand,
                            FullscreenCommand = FullscreenCommand,
                            RotateCcwCommand = _application.RotateCcwCommand,
                            RotateCwCommand = _application.RotateCwCommand,
                            OpenExternalCommand = _application.OpenExternalCommand
                        };
                    }
                    else
                    {
                        reviewPhotoControlModel = new VideoViewModel(_frameGrabberManager)
                        {
                            Photo = rvPhoto
                        };
                    }
                }

                // Configure some of the properties
                var imageControlModel = reviewPhotoControlModel as PhotoViewer;
                if (imageControlModel != null)
                {
                    // Example with 8 photos and MaxFullresCount 6: indices 0 to 5 get full
                    // resolution and 6 and 7 do not. Because 8 exceeds 6, metadata and histogram
                    // are disabled on all 8. With 5 photos, every viewer gets both.
                    imageControlModel.IsFullResEnabled = i < MaxFullresCount;
                    imageControlModel.IsMetadataAndHistogramEnabled = takenCount <= MaxFullresCount;
                    // Attached once per viewer, as the old viewers were detached above.
                    imageControlModel.ImageZoomTransformer.PropertyChanged += OnImageZoomTransformerPropertyChanged;
                }

                takenReviewPhotoControlModels.Add(reviewPhotoControlModel);
            }

            ReviewPhotoControlModels = takenReviewPhotoControlModels;

            // Needed after the rebuild because new viewers exist and IsMetadataAndHistogramEnabled
            // may have changed on kept ones.
            OnAreMetadataOrHistogramWidgetsVisibleChanged();

            // Configure hidden photos warning
            var hiddenPhotoWarningNumber = Project.SelectedPhotos.Count() - takenReviewPhotos.Count;
            if (hiddenPhotoWarningNumber > 0)
            {
                HiddenPhotoWarningVisibility = Visibility.Visible;
            }
            else
            {
                HiddenPhotoWarningVisibility = Visibility.Collapsed;
            }

            HiddenPhotoWarningNumber = hiddenPhotoWarningNumber;

            // Activate the interaction mode, if set
            SetControlsToCorrectInteractionMode();
        }

        private void SetControlsToCorrectInteractionMode()
        {
            foreach (var item in ReviewPhotoControlModels.OfType<PhotoViewer>())
            {
                item.InteractionMode = InteractionMode;
            }
        }

        private void OnImageZoomTransformerPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Assigning ZoomFactor and PanFactor below may raise this handler again from the other
            // viewers; the flag makes those nested calls do nothing.
            if (!_isUpdatingZoomOrPan)
            {
                // Any property change on a transformer triggers a full copy of both factors.
                var imageZoomTransformer = sender as ZoomPanViewModel;
                _isUpdatingZoomOrPan = true;
                // The transformer that raised the event is skipped, since it is the source of the
                // values.
                foreach (var item in ReviewPhotoControlModels.OfType<PhotoViewer>().Where(x => x.ImageZoomTransformer != imageZoomTransformer))
                {
                    item.ImageZoomTransformer.ZoomFactor = imageZoomTransformer.ZoomFactor;
                    item.ImageZoomTransformer.PanFactor = imageZoomTransformer.PanFactor;
                }
                _isUpdatingZoomOrPan = false;
            }
        }

        private void UpdatePhotoHighlight()
        {
            var focusedPhoto = _application.FocusedPhoto;
            foreach (
                var item in
                    ReviewPhotoControlModels.Where(
                        x => x.Photo != focusedPhoto))
            {
                // Every viewer not showing the focused photo is unhighlighted first, so at most
                // one stays highlighted.
                item.IsHighlighted = false;
            }

            // A focused photo that isn't among the shown viewers, for example a hidden one beyond
            // MaxControlCount, leaves nothing highlighted.
            if (focusedPhoto != null)
            {
                if (ReviewPhotoControlModels.Any(x => x.Photo == focusedPhoto))
                {
                    ReviewPhotoControlModels.First(x => x.Photo == focusedPhoto).IsHighlighted = true;
                }
            }
        }
        
        public void SelectPhoto(PhotoViewModelBase reviewPhotoControlModel)
        {
            // Only sets the workspace focus; the highlight is updated when the workspace reports
            // the FocusedPhoto change back through OnApplicationPropertyChanged.
            _application.FocusedPhoto = reviewPhotoControlModel.Photo;
        }

        protected override void OnProjectChanged()
        {
            // Project and model changes both take the same full rebuild path.
            RunProcessAccordingToMode();
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            RunProcessAccordingToMode();
        }

        private void RunProcessAccordingToMode()
        {
            // Layout comes first so the focus and highlight steps see the rebuilt viewer list.
            SetLayoutProperties();

            // If the focused photo is not set or not contained into the photos, set the focus to the first photo
            if (_application.FocusedPhoto == null || !Project.SelectedPhotos.Contains(_application.FocusedPhoto))
            {
                // An empty selection sets the focus to null.
                _application.FocusedPhoto = Project.SelectedPhotos.FirstOrDefault();
            }

            // Called explicitly because the focus may already be valid and stay unchanged, in
            // which case no FocusedPhoto change would trigger a highlight update.
            UpdatePhotoHighlight();
        }

        private void OnAreMetadataOrHistogramWidgetsVisibleChanged()
        {
            foreach (var item in ReviewPhotoControlModels.OfType<PhotoViewer>())
            {
                // A widget shows only when its global toggle is on and the viewer allows metadata
                // and histogram, so the toggles have no visible effect when more than
                // MaxFullresCount photos are shown.
                item.MetadataWidgetVisibility = (AreMetadataWidgetsVisible && item.IsMetadataAndHistogramEnabled) ? Visibility.Visible : Visibility.Collapsed;
                item.HistogramWidgetVisibility = (AreHistogramWidgetsVisible && item.IsMetadataAndHistogramEnabled) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void ToggleMetadataCommand_OnExecuted(object parameter)
        {
            AreMetadataWidgetsVisible = !AreMetadataWidgetsVisible;
        }

        private void ToggleHistogramCommand_OnExecuted(object parameter)
        {
            AreHistogramWidgetsVisible = !AreHistogramWidgetsVisible;
        }

        private static Size GetDisplaySize(PhotoEventArgs item)
        {
            // Without a thumbnail bitmap, a 1 by 1 size is returned, so the calculator still gets
            // one square entry for each photo.
            if (item.ImageData != null && item.ImageData.BitmapSource != null)
            {
                // Rotated by a quarter turn: width and height swap
                if (item.Photo.Rotation == Rotation.Deg90 || item.Photo.Rotation == Rotation.Deg270)
                {
                    // Example: a 4000 by 3000 bitmap rotated 90 degrees is reported as 3000 by
                    // 4000, so the grid is laid out for the image as it is displayed.
                    return new Size(item.ImageData.BitmapSource.PixelHeight, item.ImageData.BitmapSource.PixelWidth);
                }

                return new Size(item.ImageData.BitmapSource.PixelWidth, item.ImageData.BitmapSource.PixelHeight);
            }

            return new Size(1, 1);
        }
    }
}
