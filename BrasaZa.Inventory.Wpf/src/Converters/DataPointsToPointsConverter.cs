using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using OxyPlot;

namespace BrasaZa.Inventory.Wpf.Converters
{
    /// <summary>
    /// Places the plot's data points in a panel of the given size: values are the points, their
    /// count (so an added point redraws), MinimumX, MaximumX, MaximumY, width and height.
    /// </summary>
    public class DataPointsToPointsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var points = new PointCollection();
            if (!(values[0] is IEnumerable<DataPoint> dataPoints) || !(values[2] is double minX) || !(values[3] is double maxX)
                || !(values[4] is double maxY) || !(values[5] is double width) || !(values[6] is double height) || maxX <= minX || maxY <= 0)
            {
                return points;
            }
            foreach (var dataPoint in dataPoints)
            {
                points.Add(new Point((dataPoint.X - minX) / (maxX - minX) * width, height - dataPoint.Y / maxY * height));
            }
            return points;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
