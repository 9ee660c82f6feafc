using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FolderBrowser;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Caching;

namespace Renmelor.Pixort.UiModel.Controls
{
    /// <summary>
    /// Requires that the thumbnail have a parent PhysicalCanvas view model.  This is to allow it to relay the message containing the Photo which was clicked to that parent, which can the forward them on to other
    /// thumbnail controls in the same physical canvas.
    /// </summary>
    public class ThumbnailCollectionControlModel : PhotoCanvasViewModel
    {
        private readonly IThumbnailProvider _imageLoader;
        private IEnumerable<ThumbnailItemModel> _thumbnailControlModels;

        public ThumbnailCollectionControlModel(IThumbnailProvider imageLoader)
        {
            _thumbnailControlModels = new List<ThumbnailItemModel>();
            // Both events start with an empty handler, so raising them never needs a null check
            // even when nobody has subscribed.
            PhotosDropped += (sender, e) => { };
            PhotoClicked += (sender, e) => { };
            _imageLoader = imageLoader;
            // The handler is attached before SetupThumbnails so the first build and every later
            // change of photos, filter or title go through the same path.
            this.PropertyChanged += ThumbnailCollectionControlModel_PropertyChanged;
            SetupThumbnails();
        }

        public event EventHandler<PhotosEventArgs> PhotosDropped;

        public event EventHandler<PhotoClickedEventArgs> PhotoClicked;

        /// <summary>
        /// Derived value, for example TotalHeight 1000 and ViewportHeight 400 give 600; it is
        /// negative when the content is shorter than the viewport.
        /// </summary>
        public double ScrollBarMaximum => TotalHeight - ViewportHeight;

        public IEnumerable<ThumbnailItemModel> ThumbnailControlModels
        {
            get { return _thumbnailControlModels; }
            private set
            {
                _thumbnailControlModels = value;
                OnPropertyChanged(Util.NameOf((ThumbnailCollectionControlModel m) => m.ThumbnailControlModels));
            }
        }

        private void ThumbnailCollectionControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ScrollBarMaximum has no setter, so its change is announced whenever one of its two
            // inputs changes.
            if (e.PropertyName == Util.NameOf((ThumbnailCollectionControlModel m) => m.TotalHeight) ||
                e.PropertyName == Util.NameOf((ThumbnailCollectionControlModel m) => m.ViewportHeight))
            {
                RaisePropertyChanged(Util.NameOf((ThumbnailCollectionControlModel m) => m.ScrollBarMaximum));
            }
            // New photos or a new width announce ColumnCount, and a new height changes the rows in
            // the canvas; either changes which photos the canvas holds.
            if (e.PropertyName == Util.NameOf((ThumbnailCollectionControlModel m) => m.PhotosInPhysicalCanvas) ||
                e.PropertyName == Util.NameOf((ThumbnailCollectionControlModel m) => m.ColumnCount) ||
                e.PropertyName == Util.NameOf((ThumbnailCollectionControlModel m) => m.ViewportHeight))
            {
                // When the photos in the canvas are changed, revalidate which photos need to be thumbnails
                SetupThumbnails();
            }
        }

        /// <summary>
        /// Rebuilds the whole list instead of patching it, so each rebuild makes fresh item models
        /// that load their images again.
        /// </summary>
        private void SetupThumbnails()
        {
            // Old items are unhooked first, so a discarded thumbnail can no longer forward clicks
            // to this model.
            foreach (ThumbnailItemModel t in ThumbnailControlModels)
            {
                t.PhotoClicked -= ThumbnailControl_PhotoClicked;
            }
            var newThumbnailControlModels = new List<ThumbnailItemModel>();
            foreach (Photo p in PhotosInPhysicalCanvas)
            {
                Photo photo = p; // This is needed for .NET 4.5 compiler compatibility
                // Each thumbnail is fixed at 80 by 80 here, overriding the item's own 10 by 10
                // default.
                var ttm = new ThumbnailItemModel(_imageLoader) { Photo = photo, Width = PhotoGridViewModel.PhotoControlSize, Height = PhotoGridViewModel.PhotoControlSize };
                newThumbnailControlModels.Add(ttm);
                ttm.PhotoClicked += ThumbnailControl_PhotoClicked;
            }
            // Assigned only once the new list is complete, so the single change notice shows a
            // finished list.
            ThumbnailControlModels = newThumbnailControlModels;
        }

        private void ThumbnailControl_PhotoClicked(object sender, PhotoClickedEventArgs e)
        {
            // Forward the message up to the parent view model.
            PhotoClicked(this, e);
        }

        #region Event-related Methods

        public void RaisePhotosDropped(IEnumerable<Photo> photos)
        {
            PhotosDropped(this, new PhotosEventArgs() { Photos = photos });
        }

        /// <summary>
        /// A positive delta moves the offset up toward zero. For example, offset 100 with delta 30
        /// gives 70, and delta 150 is held at 0.
        /// </summary>
        public void ScrollBy(int deltaYPosition)
        {
            var newOffset = ViewportOffset - deltaYPosition;
            newOffset = Math.Max(0, newOffset);
            // Applied after the zero floor; the ViewportOffset setter clamps again, so a negative
            // ScrollBarMaximum still gives 0.
            newOffset = Math.Min(ScrollBarMaximum, newOffset);
            ViewportOffset = newOffset;
        }

        #endregion
    }
}
