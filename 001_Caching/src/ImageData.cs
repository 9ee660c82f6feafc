using System.Windows.Media.Imaging;
using System;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.DomainModel;


namespace Caching
{
    public class ImageData
    {
        /// <summary>
        /// An empty instance has no bitmap but still gets metadata, so Metadata is not null here.
        /// </summary>
        public ImageData()
        {
            this.Metadata = new ExifMetadata();
        }

        public ImageData(BitmapSource bitmapSource, ExifMetadata metadata)
        {
            this.BitmapSource = bitmapSource;
            this.Metadata = metadata;
        }

        public BitmapSource BitmapSource { get; private set; }

        public ExifMetadata Metadata { get; private set; }

        /// <summary>
        /// True when no bitmap was produced, as for a failed load.
        /// </summary>
        public Boolean IsEmpty => this.BitmapSource == null;
    }
}
