/*
 * Holds a sorting project: the photos, tags and root folder are serialized, while the selected and
 * desk photos are view state that starts empty on construction and on deserialization. The
 * property setters raise a change notice only when the new value is not equal to the old one.
 * RebalanceSelection removes tagged photos from the desk and, once every selected photo is tagged,
 * moves the selection to the next suitable untagged photo. Save runs that rebalance before writing
 * the whole project to its file under the root folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using Renmelor.Pixort.Utility;

namespace Renmelor.Pixort.DomainModel
{
    [DataContract]
    public class Project : NotifyPropertyChangedObject
    {
        private IEnumerable<Photo> _selectedPhotos;
        private IEnumerable<Photo> _deskPhotos;
        private IEnumerable<Tag> _tags;

        [DataMember]
        public IEnumerable<Tag> Tags
        {
            get { return _tags; }
            set
            {
                if (Equals(value, _tags)) return;
                _tags = value;
                OnPropertyChanged("Tags");
            }
        }

        [DataMember]
        public IEnumerable<Photo> Photos { get; private set; }
        [DataMember]
        public string RootFolder { get; private set; }

        public IEnumerable<Photo> SelectedPhotos
        {
            get { return _selectedPhotos; }
            set
            {
                if (Equals(value, _selectedPhotos)) return;
                _selectedPhotos = value;
                OnPropertyChanged("SelectedPhotos");
            }
        }

        public IEnumerable<Photo> DeskPhotos
        {
            get {return _deskPhotos;}
            set
            {
                if (Equals(value, _deskPhotos)) return;
                _deskPhotos = value;
                OnPropertyChanged("DeskPhotos");
            }
        }

        public Project(string path, IEnumerable<Photo> photos)
        {
            // Both collections must exist before RebalanceSelection at the end of the constructor,
            // which enumerates them.
            SelectedPhotos = new ObservableCollection<Photo>();
            DeskPhotos = new ObservableCollection<Photo>();

            RootFolder = path;
            // Copying into a new list means later changes to the caller's sequence do not reach
            // Photos.
            Photos = new List<Photo>(photos);
            Tags = new List<Tag>();
            RebalanceSelection();
        }

        public void RebalanceSelection()
        {
            // UnsortedPhotos is computed on every read, so this notice is the only way listeners
            // learn that tagging has changed it.
            OnPropertyChanged("UnsortedPhotos");
            var taggedDeskPhotos = DeskPhotos.Where(c => c.Tag != null).ToList();
            DeskPhotos = DeskPhotos.Except(taggedDeskPhotos);

            // If any selected photo is still untagged, the selection keeps just those and the
            // search below is skipped.
            var selected = SelectedPhotos.Where(c => c.Tag == null).ToList();
            if (!selected.Any())
            {
                var taggedSelected = SelectedPhotos.Where(c => c.Tag != null);
                if (taggedSelected.Any())
                {
                    // Example: Photos A, B, C, D with the selection {B}, B just tagged, and an
                    // empty desk; B sits at index 1, so the search starts at C, C is untagged, and
                    // the selection becomes {C}.
                    var lastTagged = taggedSelected.Last();
                    var photos = Photos.ToList();
                    var lastTaggedIndex = photos.IndexOf(lastTagged);
                    // Desk photos are preferred as the next target while any remain; otherwise any
                    // untagged photo qualifies.
                    var target = DeskPhotos.Any()? DeskPhotos : UnsortedPhotos;
                    // When nothing suitable follows the last tagged photo, the fallback takes the
                    // last suitable photo before it, so the end of the list wraps backward.
                    var next = photos.Skip(lastTaggedIndex + 1).FirstOrDefault(c => target.Contains(c)) ??
                             photos.LastOrDefault(c => target.Contains(c));
                    // With no suitable photo at all, selected stays an empty list and the
                    // selection is cleared.
                    if (next != null) selected = new List<Photo> { next};
                }
            }
            SelectedPhotos = selected;
        }

        /// <summary>
        /// Every change of tags ends here: the selection moves on past tagged photos, then the
        /// project is written to its file in the root folder, the file OpenProject loads.
        /// </summary>
        public void Save()
        {
            RebalanceSelection();
            Caching.XmlObjectSerializer.SaveObject(this, System.IO.Path.Combine(RootFolder, Caching.Settings.ProjectFileName));
        }

        public IEnumerable<Photo> UnsortedPhotos
        {
            get
            {
                // Each read builds a fresh read-only snapshot of the photos that have no tag.
                return
                    new ReadOnlyCollection<Photo>(
                        Photos.Where(c => c.Tag == null).ToList<Photo>());
            }
        }

        /// <summary>
        /// DataContract deserialization does not run the constructor, so the unserialized
        /// collections would otherwise stay null.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing(StreamingContext c)
        {
            SelectedPhotos = new ObservableCollection<Photo>();
            DeskPhotos = new ObservableCollection<Photo>();
        }
    }
}
