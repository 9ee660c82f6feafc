/*
 * A file kind whose format is found by matching its lowercased extension, with the dot removed,
 * against the filters in VideoFormats, which returns the single shared MediaPlayer filter.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using App.Codes;
using Support;

namespace Renmelor.Pixort.DomainModel
{
    [DataContract]
    public class VideoFile : PhotoFile
    {
        public VideoFile(string path) : base(path)
        {
        }

        public FileFilter MatchedFormat
        {
            get
            {
                // A path with no extension yields an empty string here, which no filter lists.
                var fileExtension= System.IO.Path.GetExtension(this.Path).TrimStart(new char[] { '.' });
                // Example: clip.JPG gives jpg and matches; a name with no listed extension matches
                // nothing, and First throws InvalidOperationException.
                return VideoFormats.First(c=>c.Extensions.Contains(fileExtension.ToLower()));
            }
        }

        public static IEnumerable<FileFilter> VideoFormats
        {
            get
            {
                return new[]
                           {
                              PlayerFormats.MediaPlayerCompatible
                           };
            }
        }
    }
}
