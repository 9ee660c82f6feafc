/*
 * Holds the folder path selected in a folder browser and lets callers ask listeners to refresh.
 * SelectedPath raises a property-change notification only when its value actually changes.
 * RequestRefresh raises RefreshRequested with a flag saying whether the tree itself should be
 * refreshed.
 */
using System;
using System.Windows.Input;

namespace FolderBrowser
{
    public class FolderBrowserModel : ModelBase
    {
        /// <summary>
        /// Starting with an empty delegate means Invoke in RequestRefresh still runs without error
        /// when nothing has subscribed.
        /// </summary>
        public event EventHandler<TreeRefreshEventArgs> RefreshRequested = delegate {};
        
        private string selectedPath;
        
        public FolderBrowserModel()
        {
            
        }
        
        public string SelectedPath
        {
            get => selectedPath;

            set
            {
                // An equal value returns early, so bound views get no redundant change
                // notification.
                if (selectedPath == value) 
                    return;
                
                selectedPath = value;
                OnPropertyChanged(nameof(SelectedPath));
            }
        }
        
        public ICommand ScanSubfoldersCommand { get; set; }
        
        public void RequestRefresh(bool refreshTree)
        {
            RefreshRequested.Invoke(
                this, 
                new TreeRefreshEventArgs
                {
                    RefreshTree = refreshTree
                });
        }
    }
}
