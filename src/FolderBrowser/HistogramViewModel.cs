/*
 * Holds an image and exposes its red, green and blue histograms as path segment collections for
 * binding. Setting Image recomputes the histogram and raises notifications for the three segment
 * properties, but not for Image itself. A null image leaves the previous segments in place.
 */
using Renmelor.Pixort.Utility;
using System.Linq;
using Renmelor.Pixort.DomainModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caching;
namespace FolderBrowser
{
    public class HistogramViewModel : NotifyPropertyChangedObject
    {
        private PathSegmentCollection _redSegments;
        public PathSegmentCollection RedSegments
        {
            get => _redSegments;
            private set
            {
                _redSegments = value;
                OnPropertyChanged(nameof(RedSegments));
            }
        }
        private PathSegmentCollection _greenSegments;
        public PathSegmentCollection GreenSegments
        {
            get => _greenSegments;
            private set
            {
                _greenSegments = value;
                OnPropertyChanged(nameof(GreenSegments));
            }
        }
        private PathSegmentCollection _blueSegments;
        public PathSegmentCollection BlueSegments
        {
            get => _blueSegments;
            private set
            {
                _blueSegments = value;
                OnPropertyChanged(nameof(BlueSegments));
            }
        }
        private BitmapSource _image;
        public BitmapSource Image
        {
            get => _image;
            set
            {
                _image = value;
                RecomputeSegments();
            }
        }
        private void RecomputeSegments()
        {
            if (_image != null)
            {
                var histogram = ImageHistogram.Compute(_image, 1000000);
                // Bins are merged in threes, so a 256-bin channel would become 86 points. The
                // order red, green, blue fixes which element index belongs to which channel.
                var pathSegmentCollections = new int[][] { histogram.RedCounts, histogram.GreenCounts, histogram.BlueCounts }
                .BuildSegmentCollections(3);

                // The sequence is lazy, so each ElementAt call reruns BuildSegmentCollections from
                // the start, recomputing the shared maximum across all three channels every time.
                this.RedSegments = pathSegmentCollections.ElementAt(0);
                this.GreenSegments = pathSegmentCollections.ElementAt(1);
                this.BlueSegments = pathSegmentCollections.ElementAt(2);
            }
        }
    }
}
