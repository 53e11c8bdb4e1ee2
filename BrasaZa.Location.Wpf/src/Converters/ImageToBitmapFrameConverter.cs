/*
 * Turns a string path or URI into a BitmapFrame for a WPF binding. Any other value or target type
 * passes through unchanged, and the conversion only works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BrasaZa.Location.Wpf.Converters
{
    /// <summary>
    /// ImageToBitmapFrameConverter to cover image into BitmapFrame to pass as image path
    /// </summary>
    [ValueConversion(typeof(string), typeof(BitmapFrame))]
    class ImageToBitmapFrameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(BitmapFrame) && value is string)
            {
                // Both relative and absolute strings are accepted, so a plain relative path gives
                // a relative Uri instead of throwing.
                return BitmapFrame.Create(new Uri((string)value, UriKind.RelativeOrAbsolute));
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
