/*
 * Builds 256-bin red, green and blue histograms of a bitmap, optionally sampling only every n-th
 * pixel to bound the work.
 */
using System.Windows.Media.Imaging;
using App.Codes;

namespace Caching
{
    using System;

    public static class ImageHistogram
    {
        
        public static ColorHistogram Compute(BitmapSource image, Int32 maxScanPixels = 0)
        {
            var redHistogram = new Int32[256];
            var greenHistogram = new Int32[256];
            var blueHistogram = new Int32[256];

            var imageData = new ColorHistogram(redHistogram, greenHistogram, blueHistogram);

            var totalPixels = image.PixelWidth * image.PixelHeight;

            var imagePixels = new Int32[totalPixels];

            // Each pixel is read as one 32-bit value, so the bitmap must have four bytes per
            // pixel.
            image.CopyPixels(imagePixels, image.PixelWidth * 4, 0);

            // With 2500 pixels and a limit of 1000, skip is ceil(2.5) = 3, which samples 834
            // pixels; a limit of zero scans every pixel.
            var skip = maxScanPixels == 0 ? 1 : (Int32)Math.Ceiling((Double)totalPixels / maxScanPixels);

            for (var index = 0; index < totalPixels; index += skip)
            {
                var intensityValue = imagePixels[index];
                var red = (Byte)((intensityValue & 0x00FF0000) >> 16);
                var green = (Byte)((intensityValue & 0x0000FF00) >> 8);
                var blue = (Byte)(intensityValue & 0x000000FF);

                redHistogram[red]++;
                greenHistogram[green]++;
                blueHistogram[blue]++;
            }

            return imageData;
        }
    }
}
