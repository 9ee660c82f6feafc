/*
 * Acts as the list item for a video entry. It offers no still bitmap and exposes a scrubber model,
 * a play/pause toggle, and a film strip model. The base class's Photo supplies the file. The
 * toggle is enabled only when Photo's MediaType is Video, and each ClearLoadedImages call builds a
 * new film strip model from the entry's single VideoFile using the shared frame grabber manager.
 */
using System.Linq;
using System.Windows.Input;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.Core;
using Caching;

namespace FolderBrowser
{
    public class VideoViewModel : HighlightableItem
    {
        private readonly VideoFrameGrabberManager _frameGrabberManager;
        private bool _isPlaying;
        private VideoSourceModel _filmStripControlModel;
        private ICommand _playPauseCommand;
        private ScrubberModel _scrubbingControlModel;

        public VideoViewModel(VideoFrameGrabberManager frameGrabberManager)
        {
            _frameGrabberManager = frameGrabberManager;
            ScrubbingControlModel = new ScrubberModel();
            CreateCommands();
        }

        /// <summary>
        /// Returning null means this item never provides a still image.
        /// </summary>
        public override System.Windows.Media.Imaging.BitmapSource BitmapSource => null;

        /// <summary>
        /// First throws if Photo has no VideoFile.
        /// </summary>
        public string VideoFilePath => Photo.Files.OfType<VideoFile>().First().Path;

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                if (value.Equals(_isPlaying))
                {
                    return;
                }
                _isPlaying = value;
                OnPropertyChanged(nameof(IsPlaying));
            }
        }

        public ICommand PlayPauseCommand
        {
            get { return _playPauseCommand; }
            // This is assigned only once, by CreateCommands in the constructor.
            private set { _playPauseCommand = value; }
        }

        public ScrubberModel ScrubbingControlModel
        {
            get { return _scrubbingControlModel; }
            // This is set only in the constructor, so it needs no change notification.
            private set { _scrubbingControlModel = value; }
        }

        public VideoSourceModel FilmStripControlModel
        {
            get { return _filmStripControlModel; }
            private set
            {
                _filmStripControlModel = value;
                OnPropertyChanged(nameof(FilmStripControlModel));
            }
        }

        private void CreateCommands()
        {
            PlayPauseCommand = new RelayCommand(OnCommandPlayPause, CanCommandPlayPause);
        }

        protected override void ClearLoadedImages()
        {
            // Single throws if there is no VideoFile or more than one.
            var videoFile = Photo.Files.OfType<VideoFile>().Single();
            // The model is replaced rather than reset, and the setter notifies bindings.
            FilmStripControlModel = new VideoSourceModel(videoFile, _frameGrabberManager);
        }

        private void OnCommandPlayPause(object o)
        {
            // The IsPlaying setter suppresses unchanged values, so each toggle raises exactly one
            // notification.
            IsPlaying = !IsPlaying;
        }

        private bool CanCommandPlayPause(object o)
        {
            // A null Photo makes the comparison false, which disables the command.
            return Photo?.MediaType == MediaKind.Video;
        }
    }
}
