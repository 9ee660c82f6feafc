using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.Core;
namespace FolderBrowser
{
    /// <summary>
    /// Holds a video file together with the factory passed in for it; both are set only in the
    /// constructor.
    /// </summary>
    public class VideoSourceModel
    {
        private VideoFile _videoFile;
        private ControlFactory _videoFrameGrabberFactory;

        public VideoSourceModel(VideoFile videoFile, ControlFactory videoFrameGrabberFactory)
        {
            VideoFile = videoFile;
            VideoFrameGrabberFactory = videoFrameGrabberFactory;
        }
        public VideoFile VideoFile
        {
            get => _videoFile;
            private set => _videoFile = value;
        }
        public ControlFactory VideoFrameGrabberFactory
        {
            get => _videoFrameGrabberFactory;
            private set => _videoFrameGrabberFactory = value;
        }
    }
}
