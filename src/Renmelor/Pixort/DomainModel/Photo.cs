/*
 * Groups one or more PhotoFile objects into one photo, with a tag and a rotation that raise change
 * notifications through the base class. The constructor copies the sequence into a list and
 * rejects an empty one; Name and MediaType rely on this, since both read the first file. Files,
 * Tag and Rotation are the serialized data members.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using Renmelor.Pixort.Utility;

namespace Renmelor.Pixort.DomainModel
{
    using App.Codes;

    [DataContract]
    public class Photo : NotifyPropertyChangedObject
    {
        private Tag tag;
        private Rotation rotation;

        public Photo(IEnumerable<PhotoFile> files)
        {
            // ToList enumerates the input once, so the count check and later reads see the same
            // items.
            var photoFiles = files.ToList();
            if (photoFiles.Count == 0)
            {
                throw new System.ArgumentException("files");
            }

            Files = photoFiles;
        }

        [DataMember]
        public IEnumerable<PhotoFile> Files { get; private set; }

        /// <summary>
        /// For example, a first file at "a/IMG_1.jpg" gives "IMG_1".
        /// </summary>
        public string Name { get { return Path.GetFileNameWithoutExtension(Files.First().Path); } }

        [DataMember]
        public Tag Tag
        {
            get
            {
                return tag;
            }

            set
            {
                // Skips the notification when the new tag equals the current one; the Rotation
                // setter has no such check and notifies on every set.
                if (Equals(value, tag))
                {
                    return;
                }
                tag = value;
                OnPropertyChanged("Tag");
            }
        }

        [DataMember]
        public Rotation Rotation
        {
            get
            {
                return rotation;
            }

            set
            {
                rotation = value;
                OnPropertyChanged("Rotation");
            }
        }

        public MediaKind MediaType
        {
            get
            {
                // Only the first file decides the kind: Video when it is a VideoFile, otherwise Image.
                return this.Files.First() is VideoFile
                           ? MediaKind.Video
                           : MediaKind.Image;
            }            
        }

        public override string ToString()
        {
            return string.Format("Photo {0}", Name);
        }
    }
}
