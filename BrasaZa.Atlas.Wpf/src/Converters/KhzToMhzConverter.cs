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

            // Rounds to the nearest whole kHz, so 917.7506 MHz becomes 917751 kHz. Text that is not
            // a number in the culture argument throws FormatException.
            return (int)Math.Round(System.Convert.ToDouble(value, culture) * 1000);
        }
    }
}
