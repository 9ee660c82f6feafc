/*
 * Defines two IOException types that also carry the path of the photo file involved; the second
 * also keeps the underlying exception as its inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Caching
{
    /// <summary>
    /// The message-and-path constructor is the only one, so every instance has a file path
    /// supplied.
    /// </summary>
    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2237:MarkISerializableTypesWithSerializable")]
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1032:ImplementStandardExceptionConstructors")]
    public class PhotoFileException : IOException
    {
        public PhotoFileException(string message, string path) : base(message)
        {
            this.FilePath = path;
        }

        public string FilePath { get; private set; }
    }

    [SuppressMessage(category: "Microsoft.Usage", checkId: "CA2237:MarkISerializableTypesWithSerializable")]
    [SuppressMessage(category: "Microsoft.Design", checkId: "CA1032:ImplementStandardExceptionConstructors")]
    public class PhotoFileIOException : IOException
    {
        public PhotoFileIOException(string message, string path, Exception inner) : base(message, inner)
        {
            this.FilePath = path;
        }

        public string FilePath { get; private set; }
    }
}
