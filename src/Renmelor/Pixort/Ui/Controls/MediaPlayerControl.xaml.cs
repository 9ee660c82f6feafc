/*
 * Wraps the Player media element, giving its duration and position in seconds, play and pause, and
 * re-raising its end-of-media event from this control.
 */
namespace Renmelor.Pixort.Ui.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MediaPlayerControl.xaml
    /// </summary>
    public partial class MediaPlayerControl : UserControl
    {
        public MediaPlayerControl()
        {
            this.InitializeComponent();

            this.Player.Pause();
            this.Player.Position = new TimeSpan();
            this.Player.MediaEnded += (s, e) =>
            {
                this.MediaEnded(this, new EventArgs());
            };
        }

        /// <summary>
        /// The empty delegate means raising the event needs no null check when nobody subscribes.
        /// </summary>
        public event EventHandler MediaEnded = delegate { };

        /// <summary>
        /// Reading this before the media has a known duration throws, because NaturalDuration then
        /// has no TimeSpan.
        /// </summary>
        public double VideoDuration => this.Player.NaturalDuration.TimeSpan.TotalSeconds;

        public double CurrentPosition
        {
            get
            {
                return this.Player.Position.TotalSeconds;
            }

            set
            {
                // The value is truncated to whole milliseconds, so 1.2345 seconds becomes 1234 ms.
                this.Player.Position = new TimeSpan(0, 0, 0, 0, (int)(value * 1000));
            }
        }

        public void Play()
        {
            this.Player.Play();
        }

        public void Pause()
        {
            this.Player.Pause();
        }
    }
}
