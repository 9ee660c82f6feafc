/*
 * A named tag with a destination; the name must be non-empty when the tag is created, and each new
 * tag defaults to a relative destination of Pixort.
 */
using System;
using System.Runtime.Serialization;
using Renmelor.Pixort.Utility;

namespace Renmelor.Pixort.DomainModel
{
    [DataContract]
    public class Tag : NotifyPropertyChangedObject
    {
        private string _name;
        private string _destinationAbsolutePath;

        public Tag(string name)
        {
            // Null and empty names are both rejected with an ArgumentException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Tag name is mandatory when creating a tag");
            }
            Name = name;
            DestinationType = DestinationType.Relative;
            DestinationAbsolutePath = "Pixort";
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // Unlike the constructor, this setter accepts null or empty names and raises its
                // notice even when the value is unchanged.
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [DataMember]
        public string DestinationAbsolutePath
        {
            get { return _destinationAbsolutePath; }
            set
            {
                // Equal strings return early, so repeated assignments raise no notice.
                if (value == _destinationAbsolutePath) return;
                _destinationAbsolutePath = value;
                OnPropertyChanged("DestinationAbsolutePath");
            }
        }

        /// <summary>
        /// An auto-property, so changing it raises no property-changed notice.
        /// </summary>
        [DataMember]
        public DestinationType DestinationType { get; set; }
    }
}
