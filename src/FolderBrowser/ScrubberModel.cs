/*
 * Keeps a playback position as a fraction and maps it to a pixel marker by multiplying by Width,
 * so MarkerPositionX is always derived and never stored. Writes to the marker are converted back
 * to the fraction. A separate preview position tracks the pointer's X independently of playback.
 */
using System;
using System.Windows;
using Renmelor.Pixort.Utility;

namespace FolderBrowser
{
    public class ScrubberModel : NotifyPropertyChangedObject
    {
        private double _playPosition;
        private double _width;
        private double _previewPositionX;

        public ScrubberModel()
        {
            // A width of 1 makes the marker equal the fraction at the start.
            Width = 1;
        }

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                // Only MarkerPositionX is announced, because it is the value that depends on
                // Width.
                OnPropertyChanged(nameof(MarkerPositionX));
            }
        }

        public double PlayPosition
        {
            get { return _playPosition; }
            set
            {
                // Skipping equal values avoids repeat notifications when the marker setter routes
                // here.
                if (value.Equals(_playPosition))
                {
                    return;
                }
                _playPosition = value;
                OnPropertyChanged(nameof(PlayPosition));
                OnPropertyChanged(nameof(MarkerPositionX));
            }
        }

        public double MarkerPositionX
        {
            // For example, 0.25 × 400 gives 100.
            get { return PlayPosition*Width; }
            set
            {
                if (value.Equals(MarkerPositionX))
                {
                    return;
                }
                // For example, 100 / 400 gives 0.25; a Width of 0 gives infinity or NaN rather
                // than an exception.
                PlayPosition = value / Width;
            }
        }

        public double PreviewPositionX
        {
            get { return _previewPositionX; }
            private set
            {
                if (value.Equals(_previewPositionX))
                {
                    return;
                }
                _previewPositionX = value;
                OnPropertyChanged(nameof(PreviewPositionX));
            }
        }

        /// <summary>
        /// The preview always follows the pointer, while the marker moves only when setMarker is
        /// true.
        /// </summary>
        public void UpdatePreview(Point newPosition, bool setMarker)
        {
            PreviewPositionX = newPosition.X;
            if (setMarker)
            {
                MarkerPositionX = newPosition.X;
            }
        }

        public void MoveMarker(Point newPosition)
        {
            MarkerPositionX = newPosition.X;
        }
    }
}
