/*
 * Internal attribute whose constructor accepts a string but stores nothing.
 */
using System;

namespace Support
{
    internal class AssemblyInfoAttribute : System.Attribute {
        public AssemblyInfoAttribute(string str) {}
    }
}
