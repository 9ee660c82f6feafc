using System;

namespace FolderBrowser
{
    /// <summary>
    /// Asks the folder tree to show the selected path again; RefreshTree also reloads the tree.
    /// </summary>
    public class TreeRefreshEventArgs : EventArgs
    {
        public bool RefreshTree { get; set; }
    }
}
