/*
 * Picks a random screen point inside an angular sector around a centre. The reader type selects
 * the limits table, and one shared Random draws both the angle and the distance. The polar point
 * is then turned into screen coordinates and shifted to the origin.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BrasaZa.DataSources;

namespace BrasaZa.Direction.Wpf.ViewModels
{
    public class SectorMapper
    {
        private const double RADS = Math.PI / 180;
        private static Random random = new Random();

        /// <summary>
        /// Degree limits for sectors 2 to 9. Only Max is read, and any other sector number throws
        /// on lookup.
        /// </summary>
        private static Dictionary<int, (double Min, double Max)> xArrayMap = new Dictionary<int, (double Min, double Max)>()
        {
            { 2, (112.5, 67.5) },
            { 3, (67.5, 22.5) },
            { 4, (22.5, 337.5) },
            { 5, (337.5, 292.5) },
            { 6, (292.5, 247.5) },
            { 7, (247.5, 202.5) },
            { 8, (202.5, 157.5) },
            { 9, (157.5, 112.5) }
        };

        private static Dictionary<int, (double Min, double Max)> xSpanMap = new Dictionary<int, (double Min, double Max)>()
        {
            { 2, (202.5, 157.5) },
            { 3, (22.5, 337.5) },
        };

        public static Point GetRandomPointInSector(int sectorNum, ReaderDimensionType rdrType, double radius = 180, double offsetIcon = 42, double originX = 250, double originY = 250)
        {
            (double Min, double Max) arcLimits;
            if (rdrType == ReaderDimensionType.TwoDimensions)
            {
                arcLimits = xArrayMap[sectorNum];
            }
            else
            {
                if (!xSpanMap.ContainsKey(sectorNum))
                {
                    // A sector missing from the span table gets the untranslated point (0, 0).
                    return new Point(0, 0);
                }
                arcLimits = xSpanMap[sectorNum];
            }

            // random angle between limits
            double angle = (arcLimits.Max + (45 * ((random.NextDouble() * 0.75) + 0.05)));

            double r = radius * random.NextDouble() + offsetIcon;

            double x = r * Math.Cos(angle * RADS);
            // Negated because screen y grows downward.
            double y = (-1) * r * Math.Sin(angle * RADS);

            Point p = new Point(x, y);
            var translateTransform = new TranslateTransform(originX, originY);

            // With Max 22.5 and both draws at 0.5, the angle is 41.625° and r is 132, giving
            // (98.7, −87.7), which moves to (348.7, 162.3).
            return translateTransform.Transform(p);
        }
    }
}
