using System;
using System.Collections.Generic;
using System.Linq;

namespace Caching
{
  using Renmelor.Pixort.DomainModel;

  /// <summary>
  /// Base class that keeps received photos ordered by their timestamp.
  /// </summary>
  /// <seealso cref="Caching.IVideoSeekable" />
  public abstract class RecentPhotoCache : IVideoSeekable
  {
    /// <summary>
    /// The time window in milliseconds within which photos share a timestamp.
    /// </summary>
    private const long BUFFER_MILLIS = 50;

    /// <summary>
    /// The photos with their timestamps.
    /// </summary>
    private readonly List<TimestampedPhoto> _existingPhotos = new List<TimestampedPhoto>();

    /// <summary>
    /// The timestamp of the last added photo.
    /// </summary>
    private long _lastTimestamp;

    /// <summary>
    /// Occurs when a photo has been received.
    /// </summary>
    public event EventHandler<PhotoEventArgs> PhotoLoaded = delegate { };

    /// <summary>
    /// Gets all photos, newest first.
    /// </summary>
    /// <value>
    /// All photos.
    /// </value>
    public IEnumerable<Photo> Photos
    {
      get
      {
        // The sort is stable, so photos sharing a time keep the order in which they were added.
        // The query runs again each time it is enumerated, so reads outside the lock can see
        // changes as they happen.
        return this._existingPhotos
            .OrderByDescending(c => c.Timestamp)
            .Select(c => c.Photo);
      }
    }

    /// <summary>
    /// Adds the photo or updates its timestamp.
    /// </summary>
    /// <param name="newPhoto">The new photo.</param>
    /// <param name="timestamp">The timestamp.</param>
    public void Enqueue(Photo newPhoto, long timestamp)
    {
      lock (this)
      {
        // Each time is compared with the last stored time, not the first of the burst. With times
        // 0, 30 and 70, the 30 becomes 0 and the 70 also becomes 0. A time earlier than the last
        // gives a negative difference and is also pulled forward.
        if (timestamp - this._lastTimestamp < BUFFER_MILLIS)
        {
          timestamp = this._lastTimestamp;
        }

        // Photos are matched with the != and == operators of Photo. A photo that is already in the
        // list keeps a single entry and only gets the new time.
        if (this._existingPhotos.All(c => c.Photo != newPhoto))
        {
          var photoTimestamp = new TimestampedPhoto
                               {
                                 Photo = newPhoto,
                                 Timestamp = timestamp
                               };

          this._existingPhotos.Add(photoTimestamp);
        }
        else
        {
          this._existingPhotos.First(c => c.Photo == newPhoto).Timestamp = timestamp;
        }

        this._lastTimestamp = timestamp;
      }
    }

    /// <summary>
    /// Takes the latest photo out of the list.
    /// </summary>
    /// <param name="photo">The photo.</param>
    /// <returns><c>true</c> if a photo was found; otherwise <c>false</c>.</returns>
    public bool TryDequeue(out Photo photo)
    {
      photo = null;
      var foundPhoto = false;

      lock (this)
      {
        if (this.Photos.Any())
        {
          // The photo is taken under the same lock as its removal, so two callers cannot take the
          // same photo.
          photo = this.Photos.First();
          var targetPhoto = photo;
          this._existingPhotos.Remove(
              this._existingPhotos.First(c => c.Photo == targetPhoto));
          foundPhoto = true;
        }
      }

      return foundPhoto;
    }

    /// <summary>
    /// Raises the photo received event.
    /// </summary>
    /// <param name="photo">The photo.</param>
    /// <param name="imageData">The image data.</param>
    protected void OnPhotoCached(Photo photo, ImageData imageData)
    {
      // The empty default handler keeps this call from failing when there are no subscribers.
      this.PhotoLoaded.Invoke(this,
          new PhotoEventArgs
          {
            Photo = photo,
            ImageData = imageData
          });
    }
  }
}
