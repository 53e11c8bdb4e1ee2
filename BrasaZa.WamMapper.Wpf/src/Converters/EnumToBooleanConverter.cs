/*
 * Binds an enum property to check-style booleans. Convert is true when the value equals the
 * parameter; ConvertBack returns the parameter for true and does nothing for false, so unchecking
 * leaves the source alone.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrasaZa.WamMapper.Wpf.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {

       public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return value.Equals(parameter);
        }

       public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
       {
            return value.Equals(true) ? parameter : (object)Binding.DoNothing;
        }
    }
}
