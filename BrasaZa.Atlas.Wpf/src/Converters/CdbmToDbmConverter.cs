/*
 * Converts between an integer power held in cdBm and a double in dBm for WPF bindings, dividing or
 * multiplying by the shared ExtensionMethods.ConversionScalar.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrasaZa.Atlas.Wpf.Converters
{
    [ValueConversion(typeof(int), typeof(double))]
    public class CdbmToDbmConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Parses the value's text with int.Parse, which uses the current culture rather than
            // the culture argument; non-integer text such as "33.5" throws FormatException.
            return (int.Parse(value.ToString()) / ExtensionMethods.ConversionScalar);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The cast truncates toward zero, so 33.555 dBm becomes 3355 cdBm rather than being
            // rounded. Parsing uses the culture argument.
            return (int)(System.Convert.ToDouble(value, culture) * ExtensionMethods.ConversionScalar);
        }
    }
}
