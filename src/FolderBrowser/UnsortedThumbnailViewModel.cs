/*
 * Shows the project's unsorted photos in one thumbnail collection and keeps it in step with the
 * project. The collection's photos are reassigned when tags or unsorted photos change, it scrolls
 * to the first selected photo on a selection change, and dropping photos onto it clears their tags
 * and saves the project. When a new project arrives, the first unsorted photo, if any, becomes the
 * selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.UiModel.Controls;
using Renmelor.Pixort.UiModel.Panels;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.Core;
using Caching;

namespace FolderBrowser
{
    public class UnsortedThumbnailViewModel : ThumbnailSelectionModel
    {
        public UnsortedThumbnailViewModel(IThumbnailProvider imageLoader)
        {
            // The single collection is created once and reused; later only its Photos are
            // replaced.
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
                // Yields the one collection, so the base class always sees a sequence of exactly
                // one.
                yield return ThumbnailCollectionControlModel;
            }
        }
           
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Project.Tags) || e.PropertyName == nameof(Project.UnsortedPhotos))
            {
                RefreshCollectionPanel();
                return;
            }
            if(e.PropertyName == nameof(Project.SelectedPhotos))
            {
                if (Project.SelectedPhotos.Any())
                {
                    var photo = Project.SelectedPhotos.First();
                    ThumbnailCollectionControlModel.ScrollToPhoto(photo);
                }
            }                       
        }

        protected override void OnProjectChanged()
        {
            RefreshCollectionPanel();
            // Take(1) gives an empty selection when nothing is unsorted.
            Project.SelectedPhotos = Project.UnsortedPhotos.Take(1);
        }

        private void RefreshCollectionPanel()
        {
            ThumbnailCollectionControlModel.Photos = Project.UnsortedPhotos;            
        }
       
        private void OnDrop(object sender, PhotosEventArgs e)
        {
            // Photos without a tag are skipped, yet the project is saved even when none changed.
            foreach (var photo in e.Photos.Where(p => p.Tag != null))
            {
                photo.Tag = null;
            }
            Project.Save();
        }
    }
}
