/*
 * Wraps a Photo for display, exposing its name and rotation angle with empty and zero fallbacks,
 * and leaves loading the bitmap to subclasses through the abstract BitmapSource and
 * ClearLoadedImages. Assigning Photo moves a weak property-changed subscription from the old photo
 * to the new one, clears images loaded for the old one, and raises notifications so bindings
 * re-read the bitmap, name and angle. Any property change on the photo is reported as a
 * RotationAngle change. A fallback image for unreadable photos is loaded once from the assembly's
 * resources and shared by every instance.
 */
using System.Windows.Media.Imaging;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;

namespace FolderBrowser
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public abstract class PhotoViewModelBase : NotifyPropertyChangedObject
    {
        private Photo _photo;
        /// <summary>
        /// Shared by all instances; created on the first read of CorruptImage and then reused.
        /// </summary>
        private static BitmapFrame _corruptImage;

        public abstract BitmapSource BitmapSource { get; }

        protected abstract void ClearLoadedImages();

        protected PhotoViewModelBase()
        {
        }

        public static BitmapFrame CorruptImage
        {
            get
            {
                if (_corruptImage == null)
                {
                    // The pack URI is built from the executing assembly's name, so
                    // Resources/Default.png must be compiled as a resource into this same
                    // assembly.
                    _corruptImage = BitmapFrame.Create(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/Default.png", UriKind.Absolute));
                }

                return _corruptImage;
            }
        }

        public Photo Photo
        {
            get { return _photo; }
            set
            {
                if (_photo != null)
                {
                    // PropertyChangedEventManager keeps a weak subscription, so the photo does not
                    // keep this view model alive; the empty property name subscribes to every
                    // property of the photo.
                    PropertyChangedEventManager.RemoveHandler(_photo, PhotoOnPropertyChanged, "");
                }

                _photo = value;
                if (_photo != null)
                {
                    PropertyChangedEventManager.AddHandler(_photo, PhotoOnPropertyChanged, "");
                }

                // Images must be cleared before BitmapSource is raised, or the binding would read
                // back the previous photo's image.
                ClearLoadedImages();
                OnPropertyChanged("BitmapSource");
                OnPropertyChanged("Name");
                OnPropertyChanged("RotationAngle");
            }
        }

        public string Name
        {
            get
            {
                if (Photo != null)
                {
                    return Photo.Name;
                }
                return string.Empty;
            }
        }

        public double RotationAngle
        {
            get
            {
                if (Photo != null)
                {
                    // The Rotation enum's underlying integer is used directly as the angle.
                    return (int) Photo.Rotation;
                }
                return 0;
            }
        }

        private void PhotoOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whichever property changed on the photo, only RotationAngle is re-raised.
            OnPropertyChanged("RotationAngle");
        }
    }
}
