/*
 * Pairs a decoded bitmap with its metadata tags; an instance built without a bitmap reports itself
 * empty but still has a non-null metadata object.
 */
using System.Windows.Media.Imaging;
using System;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.DomainModel;
using App.Codes;


namespace Caching
{
    public class ImageData
    {
        public ImageData()
        {
            this.Metadata = new MetadataTags();
        }

        public ImageData(BitmapSource bitmapSource, MetadataTags metadata)
        {
            this.BitmapSource = bitmapSource;
            this.Metadata = metadata;
        }

        public BitmapSource BitmapSource { get; private set; }

        public MetadataTags Metadata { get; private set; }

        public Boolean IsEmpty => this.BitmapSource == null;
    }
}
