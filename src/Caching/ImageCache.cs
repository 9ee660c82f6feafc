/*
 * Keeps up to a fixed number of decoded images keyed by photo and evicts the least recently used
 * ones. Put stores or replaces an entry, and both Put and Get move the photo to the end of a
 * recency list, so the first element of that list is the oldest. Eviction runs only after Put.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renmelor.Pixort.DomainModel;

namespace Caching
{
    public class ImageCache
    {
        private readonly int _maxCachedElements;
        private readonly Dictionary<Photo, ImageData> _imageDataByPhotoDictionary = new Dictionary<Photo, ImageData>();
        private readonly List<Photo> _cachedPhotosOrderByImageRequestTimeStamp = new List<Photo>();

        public ImageCache(int numberImagesCached)
        {
            this._maxCachedElements = numberImagesCached;
        }

        public ImageData Get(Photo photo)
        {
            if (this._imageDataByPhotoDictionary.ContainsKey(photo))
            {
                this.AddPhotoToOrderList(photo);
                return this._imageDataByPhotoDictionary[photo];
            }

            // Callers are expected to check Contains first, because Get on an uncached photo
            // throws.
            throw new KeyNotFoundException($"The photo {photo.Name} is not cached");
        }

        public Boolean Contains(Photo photo)
        {
            return this._imageDataByPhotoDictionary.ContainsKey(photo);
        }

        public void Put(Photo photo, ImageData bitmapSourceWithMetadata)
        {
            this._imageDataByPhotoDictionary[photo] = bitmapSourceWithMetadata;

            this.AddPhotoToOrderList(photo);
            this.RemoveOverflowPhotos();
        }

        /// <summary>
        /// Removing before appending keeps each photo in the list only once.
        /// </summary>
        private void AddPhotoToOrderList(Photo photo)
        {
            if (this._cachedPhotosOrderByImageRequestTimeStamp.Contains(photo))
            {
                _ = this._cachedPhotosOrderByImageRequestTimeStamp.Remove(photo);
            }

            this._cachedPhotosOrderByImageRequestTimeStamp.Add(photo);
        }

        /// <summary>
        /// Example with a limit of 2: put A, put B, get A, put C gives the order B, A, C, so B is
        /// evicted.
        /// </summary>
        private void RemoveOverflowPhotos()
        {
            while (this._imageDataByPhotoDictionary.Count > this._maxCachedElements)
            {
                Photo photoToRemove = this._cachedPhotosOrderByImageRequestTimeStamp.First();
                _ = this._imageDataByPhotoDictionary.Remove(photoToRemove);
                _ = this._cachedPhotosOrderByImageRequestTimeStamp.Remove(photoToRemove);
            }

            GC.Collect();
        }
    }
}
