namespace Caching {
    using System;
    using Renmelor.Pixort.DomainModel;
    /// <summary>
    /// Queues photos to load, newest request first, and raises PhotoLoaded once a photo is loaded.
    /// </summary>
    public interface IVideoSeekable { event EventHandler<PhotoEventArgs> PhotoLoaded;
        void Enqueue(Photo photo, long timestamp); }
}
