using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.UiModel.Controls;

namespace FolderBrowser
{
    /// <summary>
    /// Base for the panels of thumbnail strips: a click selects photos in the project, and each
    /// thumbnail shows whether its photo is in the project's selection.
    /// </summary>
    public abstract class ThumbnailSelectionModel : ProjectBoundModel
    {
        private Project _selectionProject;
        private Photo _lastClickedPhoto;
        private ThumbnailCollectionControlModel _lastClickedStrip;

        protected ThumbnailSelectionModel()
        {
            // The subclasses override the project hooks without calling them here, so the
            // selection follows the project through a subscription of its own.
            PropertyChanged += OnOwnPropertyChanged;
        }

        public abstract IEnumerable<ThumbnailCollectionControlModel> ThumbnailCollectionControlModels { get; }

        /// <summary>
        /// A plain click selects the photo alone, Ctrl adds or removes it, and Shift selects the
        /// range from the photo last clicked in the same strip.
        /// </summary>
        protected void OnPhotoClicked(object sender, PhotoClickedEventArgs e)
        {
            var strip = sender as ThumbnailCollectionControlModel;
            var selection = Project.SelectedPhotos.ToList();
            if ((e.ModifierKeys & ModifierKeys.Control) != 0)
            {
                if (!selection.Remove(e.Photo))
                {
                    selection.Add(e.Photo);
                }
            }
            else if ((e.ModifierKeys & ModifierKeys.Shift) != 0 && strip != null && strip == _lastClickedStrip)
            {
                var photos = strip.Photos.ToList();
                var from = photos.IndexOf(_lastClickedPhoto);
                var to = photos.IndexOf(e.Photo);
                selection = from < 0 || to < 0
                    ? new List<Photo> { e.Photo }
                    : photos.Skip(System.Math.Min(from, to)).Take(System.Math.Abs(to - from) + 1).ToList();
            }
            else
            {
                selection = new List<Photo> { e.Photo };
            }

            _lastClickedPhoto = e.Photo;
            _lastClickedStrip = strip;
            Project.SelectedPhotos = selection;
        }

        protected void HandleSelectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ThumbnailCollectionControlModel.ThumbnailControlModels))
            {
                MarkSelectedThumbnails(new[] { (ThumbnailCollectionControlModel)sender });
            }
        }

        private void OnOwnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The tag rows announce new strips whose thumbnails were built before they were
            // subscribed to.
            if (e.PropertyName == nameof(ThumbnailCollectionControlModels))
            {
                MarkSelectedThumbnails(ThumbnailCollectionControlModels);
                return;
            }
            if (e.PropertyName != nameof(Project))
            {
                return;
            }
            if (_selectionProject != null)
            {
                _selectionProject.PropertyChanged -= OnSelectionProjectPropertyChanged;
            }
            _selectionProject = Project;
            if (_selectionProject != null)
            {
                _selectionProject.PropertyChanged += OnSelectionProjectPropertyChanged;
            }
            MarkSelectedThumbnails(ThumbnailCollectionControlModels);
        }

        private void OnSelectionProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Project.SelectedPhotos))
            {
                MarkSelectedThumbnails(ThumbnailCollectionControlModels);
            }
        }

        private void MarkSelectedThumbnails(IEnumerable<ThumbnailCollectionControlModel> strips)
        {
            if (Project == null)
            {
                return;
            }
            var selection = Project.SelectedPhotos.ToList();
            foreach (var thumbnail in strips.SelectMany(s => s.ThumbnailControlModels))
            {
                thumbnail.IsSelected = selection.Contains(thumbnail.Photo);
            }
        }
    }
}
