/*
 * Abstract base for any file that belongs to a photo, keeping its path as a serialized member.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Renmelor.Pixort.DomainModel
{
    [DataContract]
    public abstract class PhotoFile
    {
        protected PhotoFile(string path)
        {
            Path = path;
        }

        [DataMember]
        public string Path { get; private set; }
    }
}
