/*
 * Fills a panel with thumbnail frames from the video in the DataContext, one for each 80-pixel
 * slot across the control's width. A refresh happens when the DataContext or size changes, or when
 * the control becomes visible while no run is active and the panel is incomplete. Each refresh
 * cancels the previous run, clears the panel and starts a loop with BeginInvoke. That loop
 * acquires a frame grabber, captures frames, and hands each image and the final completion back to
 * the UI dispatcher. The grabber is released in a finally block. The cancellationToken field holds
 * the flag of the current run, or null when no run is active.
 */
namespace Renmelor.Pixort.Ui.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Caching;
    using Common;
    using FolderBrowser;

    using Renmelor.Pixort.DomainModel;

    /// <summary>
    /// Interaction logic for FilmStrip.xaml
    /// </summary>
    public partial class FilmStrip : UserControl
    {
        public const int FrameWidth = 80;
        /// <summary>
        /// Each run gets its own flag instance, so an older run keeps seeing its flag as set after
        /// the field has moved on or been cleared.
        /// </summary>
        private CancelFlag cancellationToken;

        public FilmStrip()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.DataContextWasChanged;
            this.SizeChanged += this.SizeWasChanged;
            this.IsVisibleChanged += this.VisibleChanged;
        }

        /// <summary>
        /// With a width of 500 this is ceiling(6.25) = 7 frames, and the last one is partly
        /// clipped; a width of 0 gives 0 frames.
        /// </summary>
        public int SnapshotCount => (int)Math.Ceiling(this.ActualWidth / FrameWidth);

        /// <summary>
        /// A run cancelled part-way leaves fewer images than slots, which is how VisibleChanged
        /// knows to start again.
        /// </summary>
        public bool HasAllSnapshots => this.SnapshotPanel.Children.Count == this.SnapshotCount;

        private void DataContextWasChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The run for the old video stops before the panel is cleared for the new one.
            this.CancelCurrentRun();
            this.UpdateSnapshots();
        }

        private void VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsVisible)
            {
                this.CancelCurrentRun();
            }

            // Hiding the control has just nulled the field, but IsVisible is then false, so this
            // branch is reached only when the control is becoming visible.
            if (this.IsVisible && this.cancellationToken == null)
            {
                if (!this.HasAllSnapshots)
                {
                    this.UpdateSnapshots();
                }
            }
        }

        private void CancelCurrentRun()
        {
            if (this.cancellationToken != null)
            {
                this.cancellationToken.Cancel = true;
                this.cancellationToken = null;
            }
        }

        private void SizeWasChanged(object sender, SizeChangedEventArgs e)
        {
            this.CancelCurrentRun();
            this.UpdateSnapshots();
        }

        private void UpdateSnapshots()
        {
            var videoFile = this.DataContext as VideoSourceModel;

            this.SnapshotPanel.Children.Clear();

            // The handlers run on the control's thread, so this is its dispatcher; the background
            // loop uses it to hand images back.
            var currentDispatcher = Dispatcher.CurrentDispatcher;
            var currentCancellationToken = new CancelFlag();
            this.cancellationToken = currentCancellationToken;

            // The count and width are read here, on the control's thread, as a WPF element cannot
            // be read from another. The view model is read when the delegate runs, so a null
            // DataContext throws there rather than here.
            var snapshotCount = this.SnapshotCount;
            var actualWidth = this.ActualWidth;
            Action action = () => this.UpdateVideoSnapshotInBackground(
                videoFile.VideoFrameGrabberFactory,
                videoFile.VideoFile,
                snapshotCount,
                actualWidth,
                currentDispatcher,
                currentCancellationToken);

            // BeginInvoke runs the loop on a thread-pool thread; no callback is given, so nothing
            // waits for the result.
            action.BeginInvoke(null, this);
        }

        private void UpdateVideoSnapshotInBackground(
            VideoFrameGrabberManager videoFrameGrabberFactory,
            VideoFile file,
            int numberOfFrames,
            double actualWidth,
            Dispatcher currentDispatcher,
            CancelFlag currentCancellationToken)
        {
            VideoFrameGrabber frameGrabber = null;

            try
            {
                frameGrabber = videoFrameGrabberFactory.Acquire(file);
                var durationSeconds = frameGrabber.DurationSeconds;
                for (int i = 0; i < numberOfFrames; i++)
                {
                    // Checked before each capture so that a cancelled run grabs no more frames.
                    if (currentCancellationToken.Cancel)
                    {
                        break;
                    }

                    // Each frame shows the moment under its left edge: with 7 frames over 500
                    // pixels the span is duration * 80 * 7 / 500, so frame i seeks to i * 80 / 500
                    // of the duration.
                    var singleFrameSpanWidth = ((durationSeconds * FrameWidth) * numberOfFrames) / actualWidth;
                    var frameToSeekInVideoSeconds = ((double)i / (double)numberOfFrames) * singleFrameSpanWidth;

                    try
                    {
                        var bitmapSource =
                            frameGrabber.CaptureFrame(frameToSeekInVideoSeconds);

                        // Checked again after the capture, which can take time, so a frame from a
                        // cancelled run is not added to a panel already cleared for a newer run.
                        if (currentCancellationToken.Cancel)
                        {
                            break;
                        }

                        // Invoke blocks until the image is added on the UI thread, because the
                        // panel can only be changed there.
                        currentDispatcher.Invoke(() => this.AddSnapshotToFilmStrip(bitmapSource));
                    }
                    catch (PhotoFileException)
                    {
                        // Snapshot could not be captured. Try the next frame
                    }
                }

                // This is reached after a cancellation break too; CompleteRun then decides whether
                // the field still belongs to this run.
                currentDispatcher.Invoke(() => this.CompleteRun(currentCancellationToken));
            }
            finally
            {
                // If Acquire throws, frameGrabber is still null and nothing is released.
                if (frameGrabber != null)
                {
                    videoFrameGrabberFactory.Release(frameGrabber);
                }
            }
        }

        private void CompleteRun(CancelFlag currentCancellationToken)
        {
            // A newer run may already have replaced the field; clearing it only on an identical
            // instance keeps that run's flag in place.
            if (ReferenceEquals(currentCancellationToken, this.cancellationToken))
            {
                this.cancellationToken = null;
            }
        }

        private void AddSnapshotToFilmStrip(BitmapSource bitmapSource)
        {
            // Each image takes the bitmap's pixel size.
            var i = new Image { Width = bitmapSource.PixelWidth, Height = bitmapSource.PixelHeight, Stretch = Stretch.Fill, Source = bitmapSource };
            this.SnapshotPanel.Children.Add(i);
        }
    }
}
