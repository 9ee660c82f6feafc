/*
 * Formats an EXIF tag's value as display text for WPF binding. The tag with code 33434 is shown in
 * seconds and strings pass through unchanged. Byte arrays are read as text only after an 8-byte
 * ASCII marker, double arrays are joined with commas, and any other value uses ToString.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using FolderBrowser;
using App.Codes;

namespace Renmelor.Pixort.UiModel
{
    public class MetadataValueConverter : IValueConverter
    {
        public object Convert(
            object metadataItemObject, 
            Type targetType, 
            object parameter, 
            System.Globalization.CultureInfo culture)
        {
            var metadataItem = metadataItemObject as ExifTag;

            // Input that is not an ExifTag, including null, yields null.
            if (metadataItem == null)
            {
                return null;
            }


            // Values of 1 or more print as they are, e.g. 2.0 gives "2 s", and smaller ones print
            // as a reciprocal, e.g. 0.25 gives "1/4 s". The value must be a boxed double for the
            // cast to work.
            if (metadataItem.TagCode == 33434)
            {
                var exposureTime = (double)metadataItem.Value;

                return (exposureTime >= 1.0 ?
                    $"{exposureTime}" :
                    $"1/{(1.0 / exposureTime)}") +
                    " s";
            }
            else if (metadataItem.Value is string)
            {
                return metadataItem.Value;
            }
            else if (metadataItem.Value is byte[])
            {
                var byteArray = metadataItem.Value as byte[];

                // The array needs more than the 8-byte marker: exactly 8 bytes, or any other
                // prefix, gives empty text. After the marker, text ends at the first zero byte, so
                // the marker followed by "Hi\0x" gives "Hi".
                if (byteArray.Length > 8)
                {
                    if (byteArray.Take(8).ToArray().SequenceEqual(Encoding.ASCII.GetBytes("ASCII\0\0\0")))
                    {
                        var stringBytes = byteArray.Skip(8).ToList();

                        int firstNullTerminator = stringBytes.IndexOf(0);

                        if (firstNullTerminator >= 0)
                        {
                            stringBytes = stringBytes.Take(firstNullTerminator).ToList();
                        }

                        return Encoding.ASCII.GetString(stringBytes.ToArray());
                    }
                }

                return string.Empty;
            }
            else if (metadataItem.Value is double[])
            {
                var doubleArray = metadataItem.Value as double[];

                var result = string.Empty;

                foreach (var value in doubleArray)
                {
                    result += $"{value},";
                }

                // Removes the trailing comma, so {1, 2} gives "1,2" and an empty array gives empty
                // text.
                result = result.TrimEnd(',');

                return result;
            }
            else
            {
                return metadataItem.Value.ToString();
            }
        }

        /// <summary>
        /// Conversion back is not supported, and null is returned for any input.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
