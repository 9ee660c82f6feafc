/*
 * Serves thumbnails and previews through two separate ThumbnailService instances, each fed by its
 * own IVideoSeekable.
 */
namespace Caching {
    using System;
    using Renmelor.Pixort.DomainModel;
    /// <summary>
    /// The services are built with 1000 for thumbnails and 4 for previews; GetThumbnail only reads
    /// the thumbnail service's cache.
    /// </summary>
    public class ThumbnailProvider : IThumbnailProvider { private readonly ThumbnailService thumbnailService, previewService;public ThumbnailProvider(IVideoSeekable thumbnailSeeker, IVideoSeekable previewSeeker) { this.thumbnailService = new ThumbnailService(1000, thumbnailSeeker); this.previewService = new ThumbnailService(4, previewSeeker); }public ImageData GetThumbnail(Photo photo) { return this.thumbnailService.GetCachedImage(photo); }public void LoadThumbnailAsync(Photo photo, Action<Photo, ImageData> callback) { this.thumbnailService.Request(photo, callback); }public void LoadPreviewAsync(Photo photo, Action<Photo, ImageData> callback) { this.previewService.Request(photo, callback); } }
}
