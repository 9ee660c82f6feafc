using System.Collections.Generic;
using System.Runtime.Serialization;
using App.Codes;

namespace Renmelor.Pixort.DomainModel
{
    [DataContract]
    public class SidecarFile : PhotoFile
    {
        public SidecarFile(string path) : base(path)
        {
        }

        /// <summary>
        /// Each read returns a new array. A lookup compares each extension against its descriptor's
        /// list.
        /// </summary>
        public static IEnumerable<FormatDescriptor> SidecarFormats
        {
            get
            {

                return new[]
                                  {
                                      new FormatDescriptor("jpeg",new[] {"jpeg"}),
                                      new FormatDescriptor("3gp",new[] {"3gp"})
                                  };
            }
        }
    }
}
