namespace Caching {
    using System;
    using Renmelor.Pixort.DomainModel;
    /// <summary>
    /// Seeks a photo's video to a position and raises PositionChanged for that photo.
    /// </summary>
    public interface IVideoSeekable { event EventHandler<PhotoEventArgs> PositionChanged;
        void SeekTo(Photo photo, long position); }
}
