/*
 * WPF binding converter that shows an enum as its name and, on the way back, parses the text into
 * the binding's enum target type.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrasaZa.Inventory.Wpf.RunScenarios.Converters
{
    [ValueConversion(typeof(Enum), typeof(String))]
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing ignores case, so "run" and "Run" give the same member; an unknown name makes
            // Enum.Parse throw ArgumentException.
            return Enum.Parse(targetType, value.ToString(), true);
        }
    }
}
