/*
 * Pairs a photo with the callback to run when its image is ready.
 */
namespace Caching {
    using System;
    using Renmelor.Pixort.DomainModel;
    internal struct ThumbnailRequest
    {
        public Photo TargetPhoto;
        public Action<Photo, ImageData> Completed;
    }
}
