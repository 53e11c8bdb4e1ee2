/*
 * Turns a bound TagOperationStatusCode into a brush for WPF bindings: green for Success, red for
 * Error, and dark gray for null or any other code. Conversion runs one way only.
 */
using BrasaZa.TagMemory.Enums;
using System;
using System.Globalization;
using System.Windows.Media;

namespace BrasaZa.TagMemory.Wpf.Converters
{
    public class StatusCodeToColorConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Dark gray is the fallback for null and for any status other than Success or Error.
            var returnValue = new SolidColorBrush(Colors.DarkGray);

            if (value != null)
            {
                // This is an unboxing cast, so a non-null value of an unrelated type throws
                // InvalidCastException instead of falling back to gray.
                var tagOperationStatusCode = (TagOperationStatusCode)value;

                if (tagOperationStatusCode.Equals(TagOperationStatusCode.Success))
                {
                    returnValue = new SolidColorBrush(Colors.Green);
                }
                else if (tagOperationStatusCode.Equals(TagOperationStatusCode.Error))
                {
                    returnValue = new SolidColorBrush(Colors.Red);
                }
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that tries to push a brush back to the source fails here with
            // NotSupportedException, so the converter only suits one-way bindings.
            throw new NotSupportedException();
        }
    }
}
