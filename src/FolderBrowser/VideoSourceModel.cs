/*
 * Pairs a video file with a frame grabber manager. Both are given once to the constructor and are
 * read-only from outside afterwards.
 */
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.Core;
using Caching;
namespace FolderBrowser
{
    public class VideoSourceModel
    {
        private VideoFile _videoFile;
        private VideoFrameGrabberManager _videoFrameGrabberFactory;

        /// <summary>
        /// Neither argument is checked, so a null is stored as given.
        /// </summary>
        public VideoSourceModel(VideoFile videoFile, VideoFrameGrabberManager videoFrameGrabberFactory)
        {
            VideoFile = videoFile;
            VideoFrameGrabberFactory = videoFrameGrabberFactory;
        }
        public VideoFile VideoFile
        {
            get => _videoFile;
            private set => _videoFile = value;
        }
        public VideoFrameGrabberManager VideoFrameGrabberFactory
        {
            get => _videoFrameGrabberFactory;
            private set => _videoFrameGrabberFactory = value;
        }
    }
}
