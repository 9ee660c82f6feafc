namespace Caching {
    using System.Collections.Generic;
    using System.Windows;
    using Renmelor.Pixort.Utility;
    /// <summary>
    /// Scans folders for files matching a filter and lets observers follow the results.
    /// </summary>
    public interface IFolderScanner { IScanOperation StartScan(string folder, string filter, bool recursive);
        void RemoveFiles(IEnumerable<string> paths);
        bool Matches(string path, string filter);
        bool Matches(string path, string filter, string otherPath, string otherFilter);
        void RegisterObserver(NotifyPropertyChangedObject observer);
        void UnregisterObserver(NotifyPropertyChangedObject observer);
        void ClearCache();
        string ResolvePath(string path); }
}
