using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caching;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.UiModel.Controls;

namespace FolderBrowser
{
    /// <summary>
    /// View model for the desk, the strip that holds photos aside; photos dropped here join it.
    /// </summary>
    public class DeskViewModel : ThumbnailSelectionModel
    {
        public DeskViewModel(IThumbnailProvider imageLoader)
        {
            ThumbnailCollectionControlModel = new ThumbnailCollectionControlModel(imageLoader);
            ThumbnailCollectionControlModel.PhotoClicked += OnPhotoClicked;
            ThumbnailCollectionControlModel.PhotosDropped += OnDrop;
            ThumbnailCollectionControlModel.PropertyChanged += HandleSelectionPropertyChanged;
        }

        public ThumbnailCollectionControlModel ThumbnailCollectionControlModel { get; private set; }

        public override IEnumerable<ThumbnailCollectionControlModel> ThumbnailCollectionControlModels
        {
            get
            {
                yield return ThumbnailCollectionControlModel;
            }
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Project.DeskPhotos))
            {
                ThumbnailCollectionControlModel.Photos = Project.DeskPhotos;
            }
        }

        protected override void OnProjectChanged()
        {
            ThumbnailCollectionControlModel.Photos = Project.DeskPhotos;
        }

        private void OnDrop(object sender, PhotosEventArgs e)
        {
            Project.DeskPhotos = Project.DeskPhotos.Union(e.Photos).ToList();
        }
    }
}
