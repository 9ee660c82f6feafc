/*
 * Sorts file paths by extension into bitmap, sidecar and video lists, then builds Photo objects
 * from them. Bitmaps that share a directory and a file name without extension form one Photo,
 * along with any sidecars that have the same base name. Each video becomes a Photo of its own.
 * Sidecars with no matching bitmap are left out of the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renmelor.Pixort.DomainModel;

namespace Caching {
    public static class PhotoBuilder {
        public static IEnumerable<Photo> BuildPhotos(IEnumerable<string> paths) {
            var bitmapPaths = new List<string>();
            var sidecarPaths = new List<string>();
            var videoPaths = new List<string>();
            var bitmapExtensions = BitmapFile.Formats.SelectMany(fileType => fileType.Extensions).ToList();
            var sidecarExtensions = SidecarFile.SidecarFormats.SelectMany(fileType => fileType.Extensions).ToList();
            var videoExtensions = VideoFile.VideoFormats.SelectMany(fileType => fileType.Extensions).ToList();

            foreach (var path in paths) {
                // Extensions are compared in lower case without the dot, so "Shot.JPG" gives
                // "jpg". An extension listed under more than one kind puts the path in each
                // matching list.
                var extension = Path.GetExtension(path).ToLower().TrimStart('.');

                if (bitmapExtensions.Contains(extension)) {
                    bitmapPaths.Add(path);
                }
                if (sidecarExtensions.Contains(extension)) {
                    sidecarPaths.Add(path);
                }
                if (videoExtensions.Contains(extension)) {
                    videoPaths.Add(path);
                }
            }

            // Grouping uses the directory plus the name, so two bitmaps C:\a\IMG_1.x and
            // C:\a\IMG_1.y become one Photo, but an IMG_1 in another folder does not.
            var groups = bitmapPaths.GroupBy(GetBaseName);
            var photos = new List<Photo>();

            foreach (var group in groups) {
                var baseName = group.Key;

                var files = new List<PhotoFile>();

                foreach (var bitmapPath in group) {
                    var bitmapFile = new BitmapFile(bitmapPath);
                    files.Add(bitmapFile);
                }
                foreach (var sidecarPath in sidecarPaths.Where(candidate => GetBaseName(candidate) == baseName)) {
                    files.Add(new SidecarFile(sidecarPath));
                }
                var photo = new Photo(files);
                photos.Add(photo);
            }
            foreach (var videoPath in videoPaths) {
                var videoPhoto = new Photo(new[] { new VideoFile(videoPath) });
                photos.Add(videoPhoto);
            }

            return photos;
        }
        static string GetBaseName(string path) => Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
    }
}
