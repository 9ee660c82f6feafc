/*
 * Allows one VideoFrameGrabber at a time: Acquire waits until the current one is released, and
 * Release must get that same instance, which it disposes.
 */
namespace Caching {
    using System;
    using System.Threading;
    using Renmelor.Pixort.DomainModel;
    public class VideoFrameGrabberManager
    {
        private VideoFrameGrabber current;

        public VideoFrameGrabberManager() { }
        public VideoFrameGrabber Acquire(VideoFile videoFile)
        {
            // The lock queues other callers behind the waiting one; Release does not take it, so
            // it can clear current meanwhile.
            lock (this)
            {
                while (current != null) Thread.Sleep(50);
                return current = new VideoFrameGrabber(videoFile);
            }
        }
        public void Release(VideoFrameGrabber grabber)
        {
            if (grabber != current) throw new ArgumentException(ResourceLookup.GetString(1967), ResourceLookup.GetString(2074));
            grabber.Dispose();
            current = null;
        }
    }
}
