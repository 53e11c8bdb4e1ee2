/*
 * Turns a SkuRegion value into the caption text for the frequency configuration control in WPF
 * bindings. Fcc gets "Reduced Power", six listed regions get "Use Specified Frequencies", and
 * every other input falls back to a generic caption.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

using BrasaZa.DataSources;


namespace BrasaZa.OctaneSdk.Wpf.Converters
{
    /// <summary>
    /// Declares SkuRegion to String, so designers and binding tools know this converter's input and
    /// output types.
    /// </summary>
    [ValueConversion(typeof(SkuRegion), typeof(String))]
    public class RegionEnumToFrequencyConfigurationTypeConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            var defaultValue = "Frequency Configuration";

            // Null and any value that is not a SkuRegion skip the switch and get the default
            // caption.
            if ( value is SkuRegion )
            {
                switch ( (SkuRegion)value )
                {
                    case SkuRegion.Unknown:
                        return defaultValue;
                    // Fcc is the only region labelled "Reduced Power".
                    case SkuRegion.Fcc:
                        return "Reduced Power";
                    case SkuRegion.Eu1:
                    case SkuRegion.Eu2:
                    case SkuRegion.Jp2:
                    case SkuRegion.Gx1:
                    case SkuRegion.Gx2:
                    case SkuRegion.Gx3:
                        return "Use Specified Frequencies";
                    // Any SkuRegion not listed above, such as a value added later, gets the
                    // default caption.
                    default:
                        return defaultValue;
                }
            }

            return defaultValue;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
