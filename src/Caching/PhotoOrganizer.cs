/*
 * Copies or moves each tagged photo's files into a folder chosen by its tag and returns error
 * messages for failures that did not stop the run. A project with any file outside its root folder
 * is rejected before anything is transferred. Folder and file IO errors are collected per photo
 * and per file instead of aborting, so an empty result means every transfer succeeded.
 */
namespace Caching {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Renmelor.Pixort.DomainModel;
    using Renmelor.Pixort.Utility;
    public class PhotoOrganizer { private readonly IFileSystemService fileSystem;public PhotoOrganizer(IFileSystemService fileSystem) { this.fileSystem = fileSystem; }public IEnumerable<string> OrganizePhotos(Project project, TransferMode mode)
        {
// A path passes only if it starts with the root plus exactly one separator: root C:\Pics\ is
// trimmed and re-terminated to C:\Pics\, so C:\Pictures\a.jpg fails the check.
var rootFolder = project.RootFolder; var result = new List<string>();if(project.Photos.Any(photo => photo.Files.Any(file => !file.Path.StartsWith(rootFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)))) throw new ArgumentException(ResourceLookup.GetString(1538), rootFolder);
                foreach(var photo in project.Photos)
                {
                    // Untagged photos are skipped; a relative tag resolves to a subfolder of the
                    // root named after the tag.
                    var tag = photo.Tag; if(tag != null) { var destination = tag.DestinationType == DestinationType.Relative ? Path.Combine(rootFolder, tag.Name) : tag.DestinationAbsolutePath;
                                            try
                        {
                            fileSystem.EnsureDirectory(destination);
                            foreach(var file in photo.Files)
                            {
                                var fileName = Path.GetFileName(file.Path);
                                var target = Path.Combine(destination, fileName);
                                try
                                {
                                    if (mode == TransferMode.Copy)
                                        fileSystem.CopyFile(file.Path, target);
                                    else
                                        fileSystem.MoveFile(file.Path, target);
                                }
                                catch (IOException ex)
                                {
                                    result.Add(string.Format(ResourceLookup.GetString(1607), fileName, ex.Message));
                                }
                            }
                        }
                        catch (IOException ex)
                        {
                            // If the destination folder cannot be made, all of this photo's files
                            // are skipped and one message names the folder.
                            result.Add(string.Format(ResourceLookup.GetString(1680), destination, ex.Message));
                        }

    } }return result;
        }
        public enum TransferMode
        {
            Copy = 0, Move = 1
        }
    }
}
