/*
 * Extension methods that adapt a LocationTagReport into the location algorithm's LocationReport
 * and turn a Vector2 into a WPF Point.
 */
using System.Numerics;
using System.Windows;

namespace BrasaZa.Location.Wpf.Converters
{
    public static class LocationAlgorithmConverter
    {
        public static Impinj.Location.Algorithms.LocationReport ToLocationReport(this LocationTagReport locationTagReport)
        {
            // Centimeter coordinates are narrowed to float, and the EPC is carried over as its
            // string form.
            return new Impinj.Location.Algorithms.LocationReport
            {
                Coordinates = new Vector2((float)locationTagReport.LocationXCentimeter, (float)locationTagReport.LocationYCentimeter),
                Epc = locationTagReport.Epc.ToString(),
                Data = locationTagReport.Data,
                ReadCount = (uint)locationTagReport.ReadCount
            };
        }

        /// <summary>
        /// The float components widen to the double Point fields without loss.
        /// </summary>
        public static Point ToPoint(this System.Numerics.Vector2 vector2)
        {
            return new Point(vector2.X, vector2.Y);
        }
    }
}
