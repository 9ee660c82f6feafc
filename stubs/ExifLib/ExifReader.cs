// Stand-in for the outside ExifLib library, which no registry serves: it reads the EXIF tags of
// an image through the MetadataExtractor package and gives their values in ExifLib's own forms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLib
{
    /// <summary>
    /// Reads the EXIF block of an image stream; GetTagValue finds a tag by its code.
    /// </summary>
    public class ExifReader : IDisposable
    {
        private readonly List<ExifDirectoryBase> directories;

        public ExifReader(Stream stream)
        {
            try
            {
                directories = ImageMetadataReader.ReadMetadata(stream).OfType<ExifDirectoryBase>().ToList();
            }
            catch (ImageProcessingException ex)
            {
                throw new ExifLibException(ex.Message);
            }
            catch (IOException ex)
            {
                throw new ExifLibException(ex.Message);
            }

            if (directories.Count == 0)
            {
                throw new ExifLibException("No EXIF block found");
            }
        }

        /// <summary>
        /// Text comes as string, SHORT as ushort, RATIONAL as double, several values as an array
        /// and UNDEFINED as byte[]; false when the image has no such tag.
        /// </summary>
        public bool GetTagValue(ushort tag, out object value)
        {
            var directory = directories.FirstOrDefault(d => d.ContainsTag(tag));
            value = directory == null ? null : Convert(directory.GetObject(tag));
            return directory != null;
        }

        private static object Convert(object value)
        {
            if (value is StringValue)
            {
                return value.ToString();
            }
            if (value is Rational)
            {
                return ((Rational)value).ToDouble();
            }
            var rationals = value as Rational[];
            if (rationals != null)
            {
                return rationals.Select(r => r.ToDouble()).ToArray();
            }
            return value;
        }

        public void Dispose()
        {
        }
    }

    public class ExifLibException : Exception
    {
        public ExifLibException(string message) : base(message)
        {
        }
    }
}
