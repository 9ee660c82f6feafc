/*
 * Wraps a sequence of metadata tags, each holding a numeric code, a name and an untyped value, and
 * derives a photo rotation from them. MetadataTags either starts with an empty list or wraps the
 * given sequence as is. Orientation searches that sequence again on every read rather than caching
 * a result.
 */
using System.Collections.Generic;
using System.Linq;

using Renmelor.Pixort.DomainModel;

namespace App.Codes
{
    public class ExifTag
    {
        public ExifTag(ushort tagCode, string name, object value)
        {
            TagCode = tagCode;
            Value = value;
            Name = name;
        }

        public ushort TagCode { get; private set; }
        public string Name { get; private set; }
        public object Value { get; private set; }        
    }

    public class MetadataTags
    {
        public MetadataTags()
        {
            Items = new List<ExifTag>();
        }

        public MetadataTags(IEnumerable<ExifTag> items)
        {
            Items = items;
        }

        public IEnumerable<ExifTag> Items { get; private set; }

        public Rotation Orientation
        {
            get
            {
                // Only the first tag named exactly "orientation" counts; the match is
                // case-sensitive and does not look at TagCode.
                var orientation = Items.FirstOrDefault(i => i.Name == "orientation");
                if (orientation != null)
                {
                    // Equals on the boxed value matches only a ushort, so a value stored as int 8
                    // fails all three checks and falls through to Deg0; ushort 8, 3 and 6 map to
                    // Deg90, Deg180 and Deg270.
                    if (orientation.Value.Equals((ushort)8))
                    {
                        return Rotation.Deg90;
                    }
                    if (orientation.Value.Equals((ushort)3))
                    {
                        return Rotation.Deg180;
                    }
                    if (orientation.Value.Equals((ushort)6))
                    {
                        return Rotation.Deg270;
                    }
                }

                // Reached when no orientation tag exists or its value is none of the three handled
                // ushorts.
                return Rotation.Deg0;
            }
        }
    }
}
