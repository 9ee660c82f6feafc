/*
 * Renders still frames from one video file into small bitmaps using a muted, paused WPF
 * MediaPlayer opened on first use. Each capture seeks, draws the video into an 80-pixel-wide
 * target and retries every 100 ms until the image looks ready, keeping the last accepted pixels so
 * later captures can tell when seeking changed the picture.
 */
namespace Caching {
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Renmelor.Pixort.DomainModel;
    public class VideoFrameGrabber : IDisposable
    {
        private readonly VideoFile videoFile;
        private MediaPlayer player;
        private uint[] previousPixels;
        public const int ThumbnailWidth = 80;
        private bool isDisposed;
        public VideoFrameGrabber(VideoFile videoFile) { this.videoFile = videoFile; }
        public bool IsDisposed { get { return isDisposed; } }
        /// <summary>
        /// The player is opened and its size awaited first, so NaturalDuration is read only after
        /// the media reports dimensions.
        /// </summary>
        public double DurationSeconds { get { EnsurePlayerOpen(); WaitForVideoDimensions(); return player.NaturalDuration.TimeSpan.TotalSeconds; } }
        public BitmapSource CaptureFrame(double seconds)
        {
            EnsurePlayerOpen();
            WaitForVideoDimensions();
            var startTime = DateTime.Now;
            RenderTargetBitmap renderBitmap = null;
            while (renderBitmap == null)
            {
                var aspectRatio = (double)player.NaturalVideoWidth / player.NaturalVideoHeight;
                // Height follows the aspect ratio: a 1920×1080 video gives 80 / 1.777… = 45 after
                // truncation.
                var videoHeight = (int)(ThumbnailWidth / aspectRatio);
                renderBitmap = new RenderTargetBitmap(ThumbnailWidth, videoHeight, 96, 96, PixelFormats.Pbgra32);
                var drawingVisual = new DrawingVisual();

                using (var drawingContext = drawingVisual.RenderOpen())
                {
                    player.Position = TimeSpan.FromSeconds(seconds);
                    drawingContext.DrawVideo(player, new Rect(0, 0, ThumbnailWidth, videoHeight));
                }

                renderBitmap.Render(drawingVisual);

                var pixelArray = new uint[renderBitmap.PixelWidth * videoHeight];
                renderBitmap.CopyPixels(pixelArray, renderBitmap.PixelWidth * 4, 0);
                // The code treats this constant as a black pixel; a first capture that is entirely
                // black is retried.
                var allBlack = pixelArray.All(pixel => pixel == 4278190080);
                var isFirstCapture = previousPixels == null;
                var hasChanged = !isFirstCapture && !pixelArray.SequenceEqual(previousPixels);
                var isTimedOut = (DateTime.Now - startTime).TotalSeconds > 3;
                // A frame is accepted when it is the first and not all black, differs from the
                // last accepted one, or after more than 3 seconds; otherwise it sleeps 100 ms and
                // redraws.
                if ((isFirstCapture && !allBlack) || hasChanged || isTimedOut) previousPixels = pixelArray;
                else
                {
                    renderBitmap = null;
                    Thread.Sleep(100);
                }
            }
            
            var frame = BitmapFrame.Create(renderBitmap);
            // Freezing makes the frame read-only so threads other than the rendering one can use
            // it.
            frame.Freeze();

            return frame;
        }
        private void EnsurePlayerOpen()
        {
            if (player == null)
            {
                player = new MediaPlayer();
                player.Open(new Uri(videoFile.Path));
                player.ScrubbingEnabled = true;
                player.IsMuted = true;
                player.Pause();
            }
        }
        private void WaitForVideoDimensions() {
            var startTime = DateTime.Now;
            // Polls every 100 ms until width and height are both nonzero, throwing
            // PhotoFileException after more than 5 seconds.
            while (player.NaturalVideoWidth * player.NaturalVideoHeight == 0) {
                Thread.Sleep(100);
                if ((DateTime.Now - startTime).TotalSeconds > 5) throw new PhotoFileException(ResourceLookup.GetString(1916), videoFile.Path); } }
        public void Dispose() { DisposeResources(true); GC.SuppressFinalize(this); }protected virtual void DisposeResources(bool disposing) { if(isDisposed) return;if(disposing && player != null) { player.Close(); player = null; }isDisposed = true; } }
}
