/*
 * Formats an Epc for display by cutting its string form into four-character groups joined with
 * hyphens; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;
using BrasaZa.Infrastructure;

namespace BrasaZa.Direction.Wpf.Converters
{
    public class EpcToSegmentedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Epc epc = (Epc)value;
            if(epc != null)
            {
                // Only whole four-character runs match, so a shorter tail is dropped: "ABCDEFGHIJ"
                // becomes "ABCD-EFGH".
                return string.Join("-", Regex.Matches(epc.ToString(), ".{4}").Cast<Match>().Select(m => m.Value).ToList());
            }
            // A null value passes through as null.
            return epc;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
