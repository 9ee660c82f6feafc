namespace Caching {
    using System.Collections.Generic;
    /// <summary>
    /// The file operations the program needs; Support.FileSystem does them on the real disk.
    /// </summary>
    public interface IFileSystemService { void MoveFile(string src, string dst);
        void CopyFile(string src, string dst);
        IEnumerable<string> ListFileNames(string folderPath, bool allFolders);
        void EnsureDirectory(string folderPath);
        bool DirectoryExists(string folderPath);
        bool FileExists(string path);
        void DeleteFile(string path); }
}
