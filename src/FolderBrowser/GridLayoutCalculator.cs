using System;
using System.Windows;

namespace FolderBrowser
{
    /// <summary>
    /// Chooses a row and column layout that best suits the aspect ratios of a set of images.
    /// </summary>
    public static class GridLayoutCalculator
    {
        /// <summary>
        /// Finds the grid whose cells, weighted by how closely they match each image's
        /// aspect ratio, cover the most of the given area.
        /// </summary>
        /// <param name="width">The available width.</param>
        /// <param name="height">The available height.</param>
        /// <param name="imageSizes">The sizes of the images to lay out.</param>
        public static GridSize CalculateGrid(double width, double height, Size[] imageSizes)
        {
            int bestColumns = 0;
            int bestRows = 0;
            // An empty array skips the loop and returns a 0 by 0 grid.
            int count = imageSizes.Length;
            double bestScore = double.MinValue;
            // Only row counts up to the image count are tried; the columns are the fewest that
            // hold every image, so some cells may stay empty.
            for (int rows = 1; rows <= count; rows++)
            {
                int columns = (int)Math.Ceiling((double)count / (double)rows);
                double cellWidth = width / columns;
                double cellHeight = height / rows;
                double cellAspect = cellWidth / cellHeight;
                double similarity = 0d;
                double score;
                for (int i = 0; i < count; i++)
                {
                    Size size = imageSizes[i];
                    double imageAspect = size.Width / size.Height;
                    similarity += GetAspectSimilarity(imageAspect, cellAspect);
                }
                // Cell area times summed similarity weighs larger cells against a poorer aspect
                // match; a cell aspect equal to every image gives area times count.
                score = cellWidth * cellHeight * similarity;
                // Strict comparison keeps the smallest row count among tied scores.
                if (score > bestScore)
                {
                    bestScore = score;
                    bestColumns = columns;
                    bestRows = rows;
                }
            }
            return new GridSize { ColumnCount = bestColumns, RowCount = bestRows };
        }

        /// <summary>
        /// The ratio of the smaller to the larger of two aspect ratios.
        /// </summary>
        public static double GetAspectSimilarity(double aspect, double targetAspect)
        {
            // The result is in 0..1, with 1 meaning identical ratios; a portrait of 0.5 against a
            // cell of 2 scores 0.25.
            if (aspect > targetAspect)
                return targetAspect / aspect;
            return aspect / targetAspect;
        }
    }
}
