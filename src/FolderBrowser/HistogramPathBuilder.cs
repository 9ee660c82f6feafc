/*
 * Turns per-channel histogram counts into WPF path segments inside a unit square, one segment
 * collection per channel. Bins are merged first. All channels are then scaled by one shared
 * maximum so their curves can be compared. x runs from 0 to 1 across the bins, and y is flipped so
 * that higher counts sit nearer the top.
 */
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System;
using System.Linq;
using Renmelor.Pixort.DomainModel;
namespace FolderBrowser
{
    public static class HistogramPathBuilder
    {
        /// <summary>
        /// Adds up every mergeFactor neighbouring bins; 256 bins with mergeFactor 3 give
        /// ceil(256/3) = 86 bins, the last holding only one.
        /// </summary>
        public static IEnumerable<PathSegmentCollection> BuildSegmentCollections(this IList<int[]> counts, int mergeFactor)
        {
            List<int[]> resampledHistogram = new List<int[]>();
            foreach (var channelCounts in counts)
            {
                int[] mergedCounts = new int[(int)Math.Ceiling(((double)channelCounts.Length) / mergeFactor)];
                for (int i = 0; i < channelCounts.Length; i++)
                {
                    mergedCounts[(int)Math.Floor(((double)i) / mergeFactor)] += channelCounts[i];
                }
                resampledHistogram.Add(mergedCounts);
            }
            double maxValue = resampledHistogram.Max(x => x.Skip(1).Take(x.Count() - 1).Max());//skip 1 and take (count -1) to exclude 0 which has a lot of weight

            foreach (var channelCounts in resampledHistogram)
            {
                var values = channelCounts.ToList();

                PathSegmentCollection segments = new PathSegmentCollection();
                int n = values.Count;
                // When every bin past the first is zero in all channels, the collection is yielded
                // empty instead of dividing by zero.
                if (maxValue > 0)
                {
                    double normalize(int c) => c / maxValue;
                    double[] valueCollection = values.Select(normalize).ToArray();
                    for (int i = 0; i < n; i++)
                    {
                        double x = ((double)i) / (n - 1);
                        double y = valueCollection[i];
                        // Bin 0 is left out of maxValue, so its normalized value can exceed 1;
                        // clamping keeps it at the top edge.
                        if (y > 1) y = 1;
                        segments.Add(new LineSegment { Point = new Point(x, (1 - y)) });
                    }
                }
                // This is an iterator, so nothing runs until the result is enumerated, and each
                // enumeration redoes the merging and builds fresh collections.
                yield return segments;
            }
        }
    }
}
