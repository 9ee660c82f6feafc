/*
 * Represents an image file by its path and picks the matching FileFilter from the file's
 * extension. Format strips the leading dot, lowercases it and returns the first of Jpeg, Raw, Tiff
 * and Png whose Extensions contain it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Renmelor.Pixort.DomainModel
{
    using App.Codes;
    using Support;

    [DataContract]
    public class BitmapFile : PhotoFile
    {
        public BitmapFile(string path)
            : base(path)
        {
        }

        public FileFilter Format
        {
            get
            {
                var extension = System.IO.Path.GetExtension(Path).TrimStart('.');
                // First throws InvalidOperationException when no filter lists the extension, for
                // example for "clip.mp4".
                return Formats.First(m => m.Extensions.Contains(extension.ToLower()));
            }
        }

        public static IEnumerable<FileFilter> Formats
        {
            get
            {
                // A new array on each call; its order decides which filter wins if two share an
                // extension.
                return new[]
                        {
                            ImageFormats.Jpeg,
                            ImageFormats.Raw,
                            ImageFormats.Tiff,
                            ImageFormats.Png
                        };
            }
        }
    }
}
