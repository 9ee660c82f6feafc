/*
 * Settings serialized as a data contract; a new instance defaults the external application to the
 * system Notepad executable.
 */
using System.Runtime.Serialization;

namespace Renmelor.Pixort.Core
{
    [DataContract]
    public class ApplicationSettings
    {
        public ApplicationSettings()
        {
            this.ExternalApplicationPath = @"C:\Windows\System32\notepad.exe";
        }

        [DataMember]
        public string ExternalApplicationPath { get; set; }
    }
}
