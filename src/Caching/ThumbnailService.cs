/*
 * Serves thumbnails from an in-memory cache and otherwise queues them on a prefetch loader,
 * answering each caller through its callback. A miss records a pending request and enqueues the
 * photo. When the loader's PhotoLoaded event fires, the photo's rotation is set from the image
 * orientation, the image is cached, and every pending request for that photo is completed and
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using System.Windows;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Rotation = Renmelor.Pixort.DomainModel.Rotation;

namespace Caching
{
    public class ThumbnailService
    {
        private readonly ImageCache _imageCache;
        private readonly IVideoSeekable _prefetchLoader;
        private readonly List<ThumbnailRequest> _requestedImagesNotLoadedYet = new List<ThumbnailRequest>();
        public ThumbnailService(int numberImagesCached, IVideoSeekable prefetchLoader)
        {
            this._imageCache = new ImageCache(numberImagesCached);
            this._prefetchLoader = prefetchLoader;
            this._prefetchLoader.PhotoLoaded += this.OnPrefetchLoaderImageLoaded;
        }

        public void Request(Photo photo, Action<Photo, ImageData> callback)
        {
            if (this._imageCache.Contains(photo))
            {
                ImageData bitmapSourceWithMetadata = this._imageCache.Get(photo);
                callback(photo, bitmapSourceWithMetadata);
                return;
            }

            // Repeated requests for the same uncached photo each add a pending entry and enqueue
            // the photo again; the first load that arrives answers all of them.
            this._requestedImagesNotLoadedYet.Add(new ThumbnailRequest { TargetPhoto = photo, Completed = callback });

            // Milliseconds since DateTime.MinValue serve as the request timestamp in the queue.
            long milliseconds = (long)(DateTime.Now - DateTime.MinValue).TotalMilliseconds;

            this._prefetchLoader.Enqueue(photo, milliseconds);
        }

        private void OnPrefetchLoaderImageLoaded(object sender, PhotoEventArgs ea)
        {
            var photo = ea.Photo;
            var bitmapSourceWithMetadata = ea.ImageData;

            Rotation rotation = bitmapSourceWithMetadata.Metadata.Orientation;

            // The photo's rotation is set to the inverse of the orientation: 90 and 270 swap, 180
            // stays, and other orientations leave it unchanged.
            if (rotation == Rotation.Deg90)
            {
                photo.Rotation = Rotation.Deg270;
            }
            else if (rotation == Rotation.Deg180)
            {
                photo.Rotation = Rotation.Deg180;
            }
            else if (rotation == Rotation.Deg270)
            {
                photo.Rotation = Rotation.Deg90;
            }

            this._imageCache.Put(photo, bitmapSourceWithMetadata);

            // ToList snapshots the matching requests so that entries can be removed during the
            // loop.
            foreach (ThumbnailRequest request in this._requestedImagesNotLoadedYet
                .Where(_ => _.TargetPhoto == photo).ToList())
            {
                request.Completed(photo, bitmapSourceWithMetadata);
                _ = this._requestedImagesNotLoadedYet.Remove(request);
            }
        }

        public ImageData GetCachedImage(Photo photo)
        {
            if (this._imageCache.Contains(photo))
            {
                return this._imageCache.Get(photo);
            }

            // Unlike ImageCache.Get, a miss returns null instead of throwing.
            return null;
        }
    }
}
