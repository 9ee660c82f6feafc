/*
 * Returns a cached photo thumbnail, or loads a thumbnail or preview and hands it to a callback.
 */
namespace Caching {
    using System;
    using Renmelor.Pixort.DomainModel;
    public interface IThumbnailProvider { ImageData GetThumbnail(Photo photo);
        void LoadThumbnailAsync(Photo photo, Action<Photo, ImageData> callback);
        void LoadPreviewAsync(Photo photo, Action<Photo, ImageData> callback); }
}
