/*
 * Presents the project's tags as rows, each pairing a tag with one thumbnail collection of the
 * photos carrying that tag, and turns drops and commands into tag changes. RefreshManagementPanel
 * rebuilds every row when the project is replaced or its tags, photos or unsorted photos change,
 * detaching the old rows' drop handlers first. Dropping photos onto a row's collection assigns
 * that row's tag and saves. Removing a tag asks for confirmation, clears the tag from its photos,
 * takes it out of the list and saves. Adding a tag assigns a new list to Project.Tags without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Renmelor.Pixort.UiModel.Panels;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.UiModel.Controls;
using Renmelor.Pixort.Utility;
using Caching;

namespace FolderBrowser
{
    public class TagsPanelViewModel : ThumbnailSelectionModel
    {
        private readonly IThumbnailProvider _imageLoader;
        private readonly IFolderScanner _userInteractionService;
        private double _thumbnailCollectionControlWidth;
        private double _tagCaptionWidth;
        private ICommand _addTagCommand;
        private ICommand _saveDefaultTagsCommand;
        /// <summary>
        /// Replaced by a new list on each refresh rather than cleared, so a sequence handed out
        /// earlier keeps showing the old rows.
        /// </summary>
        private List<TagCollectionItem> _tagCollectionItems = new List<TagCollectionItem>();

        public TagsPanelViewModel(IThumbnailProvider imageLoader, ICommand saveDefaultTagsCommand, IFolderScanner userInteractionService)
        {
            _imageLoader = imageLoader;
            _userInteractionService = userInteractionService;
            SaveDefaultTagsCommand = saveDefaultTagsCommand;
            // Only this command is built here; SaveDefaultTagsCommand is supplied by the caller.
            AddTagCommand = new RelayCommand(_ => AddTag());
        }

        public IEnumerable<TagCollectionItem> TagCollectionItems
        {
            get { return _tagCollectionItems; }
        }

        public override IEnumerable<ThumbnailCollectionControlModel> ThumbnailCollectionControlModels
        {
            get
            {
                // Flattens each row's collections; each row holds exactly one, so the result
                // follows the tag order.
                return TagCollectionItems.SelectMany(x => x.ThumbnailCollectionControlModels);
            }
        }

        public double ThumbnailCollectionControlWidth
        {
            get { return _thumbnailCollectionControlWidth; }
            set
            {
                // Exact double comparison: setting an equal value raises no notification.
                if (value.Equals(_thumbnailCollectionControlWidth)) { return; }
                _thumbnailCollectionControlWidth = value;
                OnPropertyChanged(nameof(ThumbnailCollectionControlWidth));
            }
        }

        public double TagCaptionWidth
        {
            get { return _tagCaptionWidth; }
            set
            {
                if (value.Equals(_tagCaptionWidth)) { return; }
                _tagCaptionWidth = value;
                OnPropertyChanged(nameof(TagCaptionWidth));
            }
        }

        public ICommand AddTagCommand
        {
            get { return _addTagCommand; }
            private set { _addTagCommand = value; }
        }

        public ICommand SaveDefaultTagsCommand
        {
            get { return _saveDefaultTagsCommand; }
            private set { _saveDefaultTagsCommand = value; }
        }

        private void AddTag()
        {
            // Every new tag gets the same name; the tags are copied to a list and the whole list
            // is reassigned rather than changed in place.
            var userTag = new Tag("Unassigned");
            var tags = Project.Tags.ToList();
            tags.Add(userTag);
            Project.Tags = tags;
        }

        private void RemoveTag(Tag tag)
        {
            // Declining leaves the photos, the tag list and the saved project untouched.
            var result = _userInteractionService.Confirm("Remove?", $"Do you want to remove the tag {tag.Name}");
            if (!result)
            {
                return;
            }

            // Photos lose the tag before it leaves the list, so no photo keeps a tag that no row
            // shows.
            foreach (var photo in Project.Photos.Where(p => p.Tag == tag))
            {
                photo.Tag = null;
            }

            // Except is set-based, so duplicate entries among the remaining tags are dropped too,
            // and the assigned sequence is evaluated lazily.
            Project.Tags = Project.Tags.Except(new[] { tag });

            Project.Save();
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property change, such as a selection change, leaves the rows as they are.
            if (e.PropertyName == nameof(Project.Tags) ||
                e.PropertyName == nameof(Project.Photos) ||
                e.PropertyName == nameof(Project.UnsortedPhotos))
            {
                RefreshManagementPanel();
            }
        }

        protected override void OnProjectChanged()
        {
            RefreshManagementPanel();
        }

        /// <summary>
        /// Overwrites whatever tag each photo had, including photos dragged from another tag's row,
        /// then saves once for the whole batch.
        /// </summary>
        public void AssignTagToPhotos(Tag tag, IEnumerable<Photo> photos)
        {
            foreach (var photo in photos)
            {
                photo.Tag = tag;
            }
            Project.Save();
        }

        private void RefreshManagementPanel()
        {
            // Detaches the drop handler from each old row's single collection so a discarded
            // collection can no longer assign tags.
            foreach (var tagCollectionItem in _tagCollectionItems)
            {
                var thumbnailCollectionControlModel = tagCollectionItem.ThumbnailCollectionControlModels.First();
                thumbnailCollectionControlModel.PhotosDropped -= OnChildDrop;
            }

            _tagCollectionItems = new List<TagCollectionItem>();
            // Row indices start at 1; three tags get rows 1, 2 and 3.
            int rowIndex = 1;
            foreach (var tag in Project.Tags)
            {
                var thumbnailCollectionControlModel = new ThumbnailCollectionControlModel(_imageLoader)
                {
                    Photos = Project.Photos.Where(p => p.Tag == tag)
                };
                thumbnailCollectionControlModel.PhotosDropped += OnChildDrop;
                thumbnailCollectionControlModel.PhotoClicked += OnPhotoClicked;
                thumbnailCollectionControlModel.PropertyChanged += HandleSelectionPropertyChanged;

                // Each lambda captures this iteration's tag, so a row's remove and edit commands
                // act on that row's own tag.
                var removeTagCommand = new RelayCommand(_ => RemoveTag(tag));
                var editTagCommand = new RelayCommand(
                    _ =>
                    {
                        _userInteractionService.ShowTagSettings(new TagEditorViewModel(tag, _userInteractionService));
                    }
                );
                var tagCollectionItem =
                    new TagCollectionItem(tag, rowIndex, removeTagCommand, editTagCommand)
                    {
                        ThumbnailCollectionControlModels = new[] { thumbnailCollectionControlModel }
                    };
                _tagCollectionItems.Add(tagCollectionItem);
                rowIndex++;
            }
            // Raised only after the whole list is built, so listeners never see a half-filled set
            // of rows.
            RaisePropertyChanged(nameof(ThumbnailCollectionControlModels));
            RaisePropertyChanged(nameof(TagCollectionItems));
        }

        private void OnChildDrop(object sender, PhotosEventArgs e)
        {
            var thumbnailCollectionControlModel = (ThumbnailCollectionControlModel)sender;
            // Matches the row by the sending collection itself; First throws if the sender belongs
            // to no current row.
            var tagCollectionItem = TagCollectionItems.First(x => x.ThumbnailCollectionControlModels.First() == thumbnailCollectionControlModel);
            AssignTagToPhotos(tagCollectionItem.Tag, e.Photos);
        }
    }
}
