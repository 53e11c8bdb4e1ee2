/*
 * Converts an int area in square feet to whole square metres, rounding to nearest; for example
 * 1000 becomes 92.903, which rounds to 93. Non-int input and ConvertBack both yield UnsetValue, so
 * the binding falls back to its default.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrasaZa.WamMapper.Wpf.Converters
{
    public class SqFtToSqMConverter : IValueConverter
    {
        private const double SquareMeterConversion = .092903;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int feetLength ? (object)(int)Math.Round(feetLength * SquareMeterConversion) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
