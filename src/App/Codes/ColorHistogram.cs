/*
 * Holds three count arrays, one each for red, green and blue, stored as given by the constructor
 * without copying or length checks.
 */
using System;

namespace App.Codes
{
    public class ColorHistogram
    {
        public ColorHistogram(Int32[] redCounts, Int32[] greenCounts, Int32[] blueCounts)
        {
            RedCounts = redCounts;
            GreenCounts = greenCounts;
            BlueCounts = blueCounts;
        }

        public int[] RedCounts { get; private set; }
        public int[] GreenCounts { get; private set; }
        public int[] BlueCounts { get; private set; }
    }
}
