/*
 * Wraps metadata tags for binding and exposes their items, or null while no metadata is set.
 * Assigning Metadata raises a change notification under a name taken from the string table.
 */
using System.Collections.Generic;
using Renmelor.Pixort.Utility;
using App.Codes;
namespace FolderBrowser
{
    public class TagCollectionViewModel : NotifyPropertyChangedObject
    {
        private MetadataTags _metadata;
        public IEnumerable<ExifTag> Items
        {
            get
            {
                if (_metadata == null) return null;
                return _metadata.Items;
            }
        }
        public MetadataTags Metadata
        {
            get => _metadata;
            set
            {
                _metadata = value;
                RaisePropertyChanged(StringTable.GetString(1611));
            }
        }
    }
}
