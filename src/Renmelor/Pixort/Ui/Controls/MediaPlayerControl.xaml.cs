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

            // LoadedBehavior is Manual, so nothing plays until Play is called.
            this.Player.Pause();
            this.Player.Position = new TimeSpan();
            this.Player.MediaEnded += (s, e) =>
            {
                this.onMediaEnded(this, new EventArgs());
            };
        }

        public event EventHandler MediaEnded
        {
            // Lock-free add: retries until no other thread replaced the handler list between
            // reading and writing it.
            add
            {
                EventHandler previousHandlers;
                EventHandler currentHandlers = this.onMediaEnded;

                do
                {
                    previousHandlers = currentHandlers;
                    var newHandlers = (EventHandler)Delegate.Combine(previousHandlers, value);
                    currentHandlers = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref this.onMediaEnded,
                        newHandlers,
                        previousHandlers);
                }
                while (currentHandlers != previousHandlers);
            }

            // Same compare-and-retry loop as add, so concurrent removes are not lost.
            remove
            {
                EventHandler previousHandlers;
                EventHandler currentHandlers = this.onMediaEnded;

                do
                {
                    previousHandlers = currentHandlers;
                    var newHandlers = (EventHandler)Delegate.Remove(previousHandlers, value);
                    currentHandlers = System.Threading.Interlocked.CompareExchange<EventHandler>(
                        ref this.onMediaEnded,
                        newHandlers,
                        previousHandlers);
                }
                while (currentHandlers != previousHandlers);
            }
        }

        /// <summary>
        /// Starts as an empty delegate so raising it never needs a null check.
        /// </summary>
        private EventHandler onMediaEnded = delegate { };

        /// <summary>
        /// Only valid once media is open; NaturalDuration has no TimeSpan before that and reading
        /// it throws.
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
                // Seconds are truncated to whole milliseconds, e.g. 1.2345 becomes 1234 ms.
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
