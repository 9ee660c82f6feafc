/*
 * Pairs a Photo with a timestamp held as a long.
 */
using Renmelor.Pixort.DomainModel;

namespace Caching {
    class TimestampedPhoto {
        public Photo Photo { get; set; }
        public long Timestamp { get; set; }
    }
}
