/*
 * Pairs a display name with a sequence of file extensions. Both are fixed at construction by
 * private setters, and the sequence reference is stored as given, without copying.
 */
using System.Collections.Generic;

namespace Support
{
    public class FileFilter
    {
        private string m_Name;
        private IEnumerable<string> m_Extensions;

        public FileFilter(string name, IEnumerable<string> extensions)
        {
            Name = name;
            Extensions = extensions;
        }

        public string Name
        {
            get { return m_Name; }
            private set { m_Name = value; }
        }

        public IEnumerable<string> Extensions
        {
            get { return m_Extensions; }
            private set { m_Extensions = value; }
        }
    }
}
