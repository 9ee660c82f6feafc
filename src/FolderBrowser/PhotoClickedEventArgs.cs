using System;
using System.Windows.Input;
using Renmelor.Pixort.DomainModel;

namespace FolderBrowser
{
    /// <summary>
    /// The photo of a clicked thumbnail and the modifier keys held at the click.
    /// </summary>
    public class PhotoClickedEventArgs : EventArgs
    {
        public PhotoClickedEventArgs(Photo photo, ModifierKeys modifierKeys)
        {
            Photo = photo;
            ModifierKeys = modifierKeys;
        }

        public Photo Photo { get; private set; }

        public ModifierKeys ModifierKeys { get; private set; }
    }
}
