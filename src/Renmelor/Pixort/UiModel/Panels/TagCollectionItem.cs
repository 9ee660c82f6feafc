/*
 * Wraps a Tag as one entry in a tag list, together with its list position and the delete and
 * settings commands passed in by the constructor. Name reads and writes the wrapped Tag directly
 * rather than keeping a copy. The thumbnail collection models are assigned after construction, and
 * PhotoCountText reads only the first of them to build the entry's photo count label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.UiModel.Controls;

namespace Renmelor.Pixort.UiModel.Panels
{
    public class TagCollectionItem
    {
        private Tag tag;
        private int index;
        private IEnumerable<ThumbnailCollectionControlModel> thumbnailCollectionControlModels;
        
        
        public TagCollectionItem(
            Tag tag, 
            int index,
            ICommand deleteTagCommand,
            ICommand settingsCommand)
        {
            Tag = tag;
            Index = index;
            DeleteTagCommand = deleteTagCommand;
            SettingsCommand = settingsCommand;
        }


        public Tag Tag
        {
            get => tag;
            private set => tag = value;
        }

        public int Index
        {
            get => index;
            private set => index = value;
        }

        public string Name
        {
            get => Tag.Name;
            // The write goes straight to the wrapped Tag, so any other holder of that same Tag
            // object sees the new name.
            set => Tag.Name = value;
        }

        public IEnumerable<ThumbnailCollectionControlModel> ThumbnailCollectionControlModels
        {
            get => thumbnailCollectionControlModels;
            
            set => thumbnailCollectionControlModels = value;
        }

        /// <summary>
        /// ThumbnailCollectionControlModels must be set and non-empty before this is read, since
        /// First() is called on it. For example, 3 photos in the first model give "(3)", and none
        /// give an empty string.
        /// </summary>
        public string PhotoCountText => 
            ThumbnailCollectionControlModels.First().Photos.Any() 
                ? "(" + ThumbnailCollectionControlModels.First().Photos.Count() + ")"
                : string.Empty;
        
        public ICommand DeleteTagCommand { get; private set; }

        public ICommand SettingsCommand { get; private set; }
    }
}
