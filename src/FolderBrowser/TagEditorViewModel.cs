/*
 * Edits one tag's destination. Two checkbox-style flags map onto the tag's DestinationType, and a
 * command lets the user pick an absolute destination folder through the injected folder scanner.
 * The tag is set once in the constructor, and edits are written straight into it.
 */
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.DomainModel;
using System.Windows.Input;
using Caching;
namespace FolderBrowser
{
    public class TagEditorViewModel : NotifyPropertyChangedObject
    {
        private readonly IFolderScanner _selectFolderDialog;


        public TagEditorViewModel(Tag tag, IFolderScanner selectFolderDialog)
        {
            _selectFolderDialog = selectFolderDialog;
            this.Tag = tag;
            BrowseAbsolutePathCommand = new RelayCommand(BrowseAbsolutePathAction);
        }
        private Tag _tag;
        public Tag Tag
        {
            get => _tag;
            private set => _tag = value;
        }
        public bool IsRelativeChecked
        {
            get => Tag.DestinationType == DestinationType.Relative;
            set
            {
                // Setting false does nothing, so the choice changes only when the other option is
                // checked. Both flags are announced because they read the same field.
                if(value)
                {
                    Tag.DestinationType = DestinationType.Relative;
                    RaisePropertyChanged(nameof(IsRelativeChecked));
                    OnPropertyChanged(nameof(IsAbsoluteChecked));
                }
            }
        }
        public bool IsAbsoluteChecked
        {
            get => Tag.DestinationType == DestinationType.Absolute;
            set
            {
                if (value)
                {
                    Tag.DestinationType = DestinationType.Absolute;
                    RaisePropertyChanged(nameof(IsAbsoluteChecked));
                    OnPropertyChanged(nameof(IsRelativeChecked));
                }
            }
        }
        private ICommand _browseAbsolutePathCommand;
        public ICommand BrowseAbsolutePathCommand
        {
            get => _browseAbsolutePathCommand;
            private set => _browseAbsolutePathCommand = value;
        }
        /// <summary>
        /// The folder dialog opens at the current absolute path. A null result leaves the path
        /// unchanged. No change notification is raised here.
        /// </summary>
        private void BrowseAbsolutePathAction()
        {
            var initial = _tag.DestinationAbsolutePath;
            var result = _selectFolderDialog.BrowseFolder(initial);
            if (result != null)
            {
                Tag.DestinationAbsolutePath = result;
            }

        }
        /// <summary>
        /// Takes an object parameter, ignores it, and does the same as the parameterless overload.
        /// </summary>
        private void BrowseAbsolutePathAction(object dummy)
        {
            BrowseAbsolutePathAction();
        }
    }
}
