/*
 * Maps a PointDisplayType value to a boolean that is true only for HeatMap.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrasaZa.Location.Wpf.Converters
{
    internal class IsHeatMapConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact-type check makes null, other enums and boxed integers return false instead
            // of failing the cast.
            return value != null && value.GetType() == typeof(PointDisplayType) 
                   && (PointDisplayType)value == PointDisplayType.HeatMap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
