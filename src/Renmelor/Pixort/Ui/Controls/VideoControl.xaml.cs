using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using FolderBrowser;

namespace Renmelor.Pixort.Ui.Controls
{
    public partial class VideoControl
    {
        public VideoControl()
        {
            InitializeComponent();

            mediaPlayer.MediaEnded += MediaEnded;

            this.DataContextChanged += ModelChanged;

            // The timer stops on unload and is kept, so a second load of the same instance can
            // start it again.
            this.Unloaded += (s, e) =>
                            {
                                _Timer.Stop();
                            };

            _Timer.Tick += TimerTick;
            // Ticks every 100 ms to copy the player position back into the scrub bar while
            // playing.
            _Timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
        }

        void MediaEnded(object sender, EventArgs eventArgs)
        {
            // Rewinds only after normal playback; an end reached while not playing leaves the
            // position alone.
            if (Model.IsPlaying) // playing ended? No Seek should have been in progress..
            {
                Model.IsPlaying = false;
                Model.ScrubbingControlModel.PlayPosition = 0.0; // return to beginning (pause, really)..
            }
        }

        /// <summary>
        /// Unhooks the old model before binding the new one so an old model cannot keep driving
        /// this player.
        /// </summary>
        void ModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Model != null)
            {
                Model.PropertyChanged -= ModelPropertyChanged;
                Model.ScrubbingControlModel.PropertyChanged -= ScrubbingModelPropertyChanged;
            }

            Model = DataContext as VideoViewModel;
            if (Model != null)
            {
                Model.PropertyChanged += ModelPropertyChanged;
                Model.ScrubbingControlModel.PropertyChanged += ScrubbingModelPropertyChanged;
            }
        }

        void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPlaying")
            {
                if (Model.IsPlaying)
                {
                    // Play starts first, then the position is forced to the scrub position in case
                    // it moved while paused.
                    mediaPlayer.Play(); // do not move position (Play() resumes playing from the current position)
                    MediaPosition(Model.ScrubbingControlModel.PlayPosition); // make sure we're in sync to where we are supposed to be
                    _Timer.Start();
                }
                else
                {
                    _Timer.Stop();
                    mediaPlayer.Pause(); // do not move position (Pause() retains the play position)
                }
            }
        }

        void ScrubbingModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlayPosition")
            {
                // Positions written by UpdatePosition are skipped; only outside changes such as
                // scrubbing seek the player.
                if (!_IsSettingPosition) // not set externally? (then we have to update)
                    MediaPosition(Model.ScrubbingControlModel.PlayPosition);
            }
        }

        void TimerTick(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        void UpdatePosition()
        {
            var mediaDuration = mediaPlayer.VideoDuration;
            // Position as a fraction of duration, e.g. 30 s into a 120 s video gives 0.25.
            var position = mediaPlayer.CurrentPosition / mediaDuration;
            // The flag must be set before the assignment, because the change notification fires
            // synchronously inside it.
            _IsSettingPosition = true; // suppressing the 'PlayPosition' being changed by us => having the media player fuzz around with the video position..
            Model.ScrubbingControlModel.PlayPosition = position;
            _IsSettingPosition = false;
        }

        void MediaPosition(double playPosition) // play position [0.0 .. 1.0]
        {
            var duration = mediaPlayer.VideoDuration;
            // Inverse of UpdatePosition: 0.25 of a 120 s video seeks to 30 s.
            var position = playPosition * duration;
            mediaPlayer.CurrentPosition = position;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        void ScrubbingStarted(object sender, System.Windows.Input.MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Pauses while the user scrubs so the timer position and the dragged position do not
            // fight.
            mediaPlayer.Pause();
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        void ScrubbingEnded(object sender, System.Windows.Input.MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Resumes only if the model still says playing, so a paused video stays paused after
            // scrubbing.
            if (Model.IsPlaying)
            {
                mediaPlayer.Play();// do not move position (Play() resumes playing from the current position)
            }
        }

        VideoViewModel Model;
        bool _IsSettingPosition;
        DispatcherTimer _Timer = new DispatcherTimer();
    }
}
