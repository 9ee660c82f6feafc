using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>
    /// Class for handling system file I/O needs.
    /// </summary>
    /// <remarks>
    /// We have decided to implement this class this way in order to support
    /// simulated filesystems, to make this app testable. In a test
    /// environment, a dummy FileSystemBase implementation would be used
    /// instead.
    /// </remarks>
    public class FileSystem : Caching.IFileSystemService
    {
        /// <summary>
        /// Moves the given file from the source path to the destination path.
        /// </summary>
        /// <param name="src">The source filename.</param>
        /// <param name="dst">The destination filename.</param>
        public void MoveFile(string src, string dst)
        {
            // Throws if the destination already exists or the source is missing; the file is never
            // overwritten.
            File.Move(src, dst);
        }

        /// <summary>
        /// Copies the given file from the given path to the destination.
        /// </summary>
        /// <param name="src">The source filename.</param>
        /// <param name="dst">The destination filename.</param>
        public void CopyFile(string src, string dst)
        {
            // The overwrite flag is not passed, so copying onto an existing file throws
            // IOException.
            File.Copy(src, dst);
        }

        /// <summary>
        /// Gets the files in the given directory.
        /// </summary>
        /// <param name="folderPath">The folder path, as a string.</param>
        /// <param name="allFolders">TRUE - If we should also get the
        /// files in all subdirectories.</param>
        /// <returns>The files in the given directory.</returns>
        public IEnumerable<string> ListFileNames(string folderPath, bool allFolders)
        {
            // A missing folder throws DirectoryNotFoundException from GetFiles, not here.
            var dir = new DirectoryInfo(folderPath);
            // The whole listing is read eagerly, so an unreadable subfolder during a recursive
            // search throws and no names are returned.
            var files = new List<FileInfo>(dir.GetFiles("*.*", (allFolders
                                                    ? SearchOption.AllDirectories
                                                    : SearchOption.TopDirectoryOnly)));
            // Select is deferred, but it runs over the already-filled list, so later changes on
            // disk do not alter the result.
            return files.Select(f => f.FullName);
        }

        /// <summary>
        /// Makes sure that the given directory exists.
        /// </summary>
        /// <param name="folderPath">The folder path, as a string.</param>
        public void EnsureDirectory(string folderPath)
        {
            // CreateDirectory already succeeds on an existing folder and creates missing parents;
            // the check only avoids that call.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Determines if the passed directory exists.
        /// </summary>
        /// <param name="folderPath">The folder path, as a string.</param>
        /// <returns>TRUE - If the directory exists.</returns>
        /// <returns>FALSE - If the directory does not exist</returns>
        public bool DirectoryExists(string folderPath)
        {
            // Returns false rather than throwing for null, invalid paths or access failures.
            return Directory.Exists(folderPath);
        }

        /// <summary>
        /// Determins if the passed file exists.
        /// </summary>
        /// <param name="folderPath">The folder path, as a string.</param>
        /// <returns>TRUE - If the file exists.</returns>
        /// <returns>FALSE - If the file does not exist</returns>
        public bool FileExists(string path)
        {
            // Despite the parameter name this checks a file; a directory path returns false.
            return File.Exists(path);
        }

        /// <summary>
        /// Deletes the given file.
        /// </summary>
        /// <param name="path">The path to the file being removed.</param>
        public void DeleteFile(string path)
        {
            // Deleting a file that does not exist does not throw, but a missing parent folder
            // does.
            File.Delete(path);
        }
    }
}
