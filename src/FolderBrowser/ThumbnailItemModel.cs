/*
 * Backs one photo thumbnail in a grid. The first read of BitmapSource asks an IThumbnailProvider
 * for the thumbnail bitmap, and the getter returns DummyImage until the provider's callback stores
 * a result, then CorruptImage if that result is empty. Selection and mouse-over state combine into
 * Background, and changes are announced through property notifications. A press followed by a
 * release on the same instance decides when PhotoClicked fires, using the shared _clickIsReady
 * flag, so HandlePress must run before HandleRelease.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Caching;

namespace FolderBrowser
{
    public class ThumbnailItemModel : PhotoViewModelBase
    {
        /// <summary>
        /// Width and Height start at 10 until a caller sets them, and their setters notify only
        /// when the value actually changes.
        /// </summary>
        private double _width = 10;
        private double _height = 10;
        /// <summary>
        /// Shared by every instance and returned while a thumbnail is still loading; it stays null
        /// until something assigns DummyImage.
        /// </summary>
        private static BitmapSource _dummyImage;
        private readonly IThumbnailProvider _imageLoader;

        /// <summary>
        /// Holds the loaded thumbnail; it is null while nothing has arrived and after
        /// ClearLoadedImages.
        /// </summary>
        private ImageData _currentHandle;
        private bool isMouseOverThumbnail;
        private bool _isSelected;
        private static Brush _mouseOverBackground;
        private static Brush _selectedBackground;
        /// <summary>
        /// Starts as a no-op delegate, so it can be invoked without a null check even when nobody
        /// has subscribed.
        /// </summary>
        private EventHandler<PhotoClickedEventArgs> _photoClickedHandlers = (sender, e) => { };
        private Visibility _deskIconVisibility = Visibility.Hidden;
        /// <summary>
        /// Marks the photo whose load is pending: it is set before the request and cleared by the
        /// callback, so repeated reads during a pending load don't start more requests.
        /// </summary>
        private Photo _currentHandleIdentifier;
        /// <summary>
        /// Set by a press on an already selected thumbnail and consumed by the next release.
        /// </summary>
        private bool _clickIsReady;

        public ThumbnailItemModel(IThumbnailProvider imageLoader)
        {
            _imageLoader = imageLoader;
        }

        static ThumbnailItemModel()
        {
            // The brushes are shared by all instances and set once here; their setters are
            // private.
            SelectedBackground = new SolidColorBrush(Color.FromRgb(60, 60, 80));
            MouseOverBackground = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        }

        public event EventHandler<PhotoClickedEventArgs> PhotoClicked
        {
            add { _photoClickedHandlers += value; }
            remove { _photoClickedHandlers -= value; }
        }

        public static BitmapSource DummyImage
        {
            get { return _dummyImage; }
            set { _dummyImage = value; }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                if (value != _width)
                {
                    _width = value;
                    RaisePropertyChanged(Util.NameOf((ThumbnailItemModel m) => m.Width));
                }
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (value != _height)
                {
                    _height = value;
                    RaisePropertyChanged(Util.NameOf((ThumbnailItemModel m) => m.Height));
                }
            }
        }

        public override BitmapSource BitmapSource
        {
            get
            {
                if (Photo != null)
                {
                    // For example, after ClearLoadedImages nulls _currentHandle, the marker is
                    // null because the earlier callback cleared it, so null != Photo and a fresh
                    // load is requested; a second read before the callback sees the marker equal
                    // to Photo and requests nothing.
                    if (_currentHandle == null && _currentHandleIdentifier != Photo)
                    {
                        // Here, a thumbnail model *should* be derived from a photo model, so we can retreive its bitmap source with the image loader.  
                        // The behavior of the retreive method (callback fired depends on if thumbnail was already available or not) dictates that a handler be set before
                        // calling, so we set the one below
                        // The pending marker is set first, as the callback may run at once and clear it.
                        _currentHandleIdentifier = Photo;
                        _imageLoader.LoadThumbnailAsync(Photo, OnSpecificThumbnailAvailable);
                    }
                    if (_currentHandle == null)
                    {
                        return DummyImage;
                    }
                    // An empty result counts as a failed load rather than a pending one.
                    if (_currentHandle.IsEmpty)
                    {
                        return CorruptImage;
                    }
                    return _currentHandle.BitmapSource;
                }
                return null;
            }
        }

        public Brush Background
        {
            get
            {
                // Selection takes precedence over mouse-over, and null leaves no background brush.
                if (IsSelected)
                {
                    return SelectedBackground;
                }
                else if (isMouseOverThumbnail)
                {
                    return MouseOverBackground;
                }
                return null;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Background is the bound value derived from selection, so it is the property that
                // gets announced.
                _isSelected = value;
                RaisePropertyChanged(Util.NameOf((ThumbnailItemModel m) => m.Background));
            }
        }

        public static Brush MouseOverBackground
        {
            get { return _mouseOverBackground; }
            private set { _mouseOverBackground = value; }
        }

        public static Brush SelectedBackground
        {
            get { return _selectedBackground; }
            private set { _selectedBackground = value; }
        }

        public Visibility DeskIconVisibility
        {
            get { return _deskIconVisibility; }
            set
            {
                if (value == _deskIconVisibility)
                {
                    return;
                }
                _deskIconVisibility = value;
                OnPropertyChanged(Util.NameOf((ThumbnailItemModel m) => m.DeskIconVisibility));
            }
        }

        public Visibility FilmSprocketVisibility
        {
            get
            {
                // Every media kind other than Image gets the film sprocket overlay.
                if (Photo.MediaType != MediaKind.Image)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        protected override void ClearLoadedImages()
        {
            _currentHandle = null;
        }

        private void OnSpecificThumbnailAvailable(Photo photo, ImageData loadedImage)
        {
            // Callbacks for a photo other than the current one are dropped, so a late result can't
            // overwrite a newer photo's thumbnail.
            if (photo == Photo)
            {
                // Receiving the same image data again raises no notification.
                if (_currentHandle != loadedImage)
                {
                    _currentHandle = loadedImage;
                    _currentHandleIdentifier = null;
                    RaisePropertyChanged(Util.NameOf((ThumbnailItemModel vm) => vm.BitmapSource));
                }
            }
        }
        
        public void BeginMouseOver()
        {
            isMouseOverThumbnail = true;
            RaisePropertyChanged(Util.NameOf((ThumbnailItemModel m) => m.Background));
        }

        public void EndMouseOver()
        {
            isMouseOverThumbnail = false;
            RaisePropertyChanged(Util.NameOf((ThumbnailItemModel m) => m.Background));
        }

        public void HandlePress(ModifierKeys modifierKeys)
        {
            // An unselected thumbnail fires on press, while a selected one defers the event to
            // HandleRelease.
            if (IsSelected)
            {
                // The thumbnail is currently already selected.  We'll set a flag so that if the event
                // when the mouse goes up is a click, we'll allow this to be selected.
                _clickIsReady = true;
                return;
            }
            
            // The thumbnail isn't selected, so send the message to run whatever needs to happen when a thumbnail is selected
            _clickIsReady = false;
            if (Photo != null)
            {
                _photoClickedHandlers(this, new PhotoClickedEventArgs(Photo, modifierKeys));
            }
        }

        public void HandleRelease(ModifierKeys modifierKeys)
        {
            // For example, a press on a selected thumbnail sets the flag, and this release fires
            // PhotoClicked once and clears it; a release without such a press does nothing.
            if (_clickIsReady)
            {
                if (Photo != null)
                {
                    _photoClickedHandlers(this, new PhotoClickedEventArgs(Photo, modifierKeys));
                }
                _clickIsReady = false;
            }
        }
    }
}
