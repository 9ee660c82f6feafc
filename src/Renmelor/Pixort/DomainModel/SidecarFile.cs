/*
 * A photo file kind whose SidecarFormats property returns two filters, jpeg and 3gp, each listing
 * only its own extension.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using App.Codes;
using Support;

namespace Renmelor.Pixort.DomainModel
{
    [DataContract]
    public class SidecarFile : PhotoFile
    {
        public SidecarFile(string path) : base(path)
        {
        }

        public static IEnumerable<FileFilter> SidecarFormats
        {
            get
            {

                // Every read builds new filter objects rather than handing out one shared set.
                return new[]
                                  {
                                      new FileFilter("jpeg",new[] {"jpeg"}),
                                      new FileFilter("3gp",new[] {"3gp"})
                                  };
            }
        }
    }
}
