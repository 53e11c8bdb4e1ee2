using System;
using System.Globalization;
using System.Windows.Data;

namespace BrasaZa.Atlas.Wpf.Converters
{
    /// <summary>
    /// Maps kHz to MHz, for example 917750 to 917.75. A null value throws rather than returning a
    /// fallback.
    /// </summary>
    [ValueConversion(typeof(int), typeof(double))]
    public class KhzToMhzConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return (int.Parse(value.ToString()) / 1000d);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The cast truncates, so 917.7505 MHz becomes 917750 kHz. Text that is not a number
            // throws FormatException.
            return (int)(double.Parse(value.ToString()) * 1000);
        }
    }
}
