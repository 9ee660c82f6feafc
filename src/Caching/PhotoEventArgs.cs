using Renmelor.Pixort.DomainModel;
using System;

namespace Caching
{
    /// <summary>
    /// Carries a loaded photo and its image data to the listeners of PhotoLoaded.
    /// </summary>
    public class PhotoEventArgs : EventArgs
    {
        public Photo Photo { get; set; }
        public ImageData ImageData { get; set; }
    }
}
