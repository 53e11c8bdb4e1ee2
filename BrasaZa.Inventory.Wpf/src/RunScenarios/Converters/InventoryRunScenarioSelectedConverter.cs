/*
 * Binding converter that yields true when the bound InventoryRunScenario appears in StatusList.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BrasaZa.Inventory.Wpf.RunScenarios.Converters
{
    public class InventoryRunScenarioSelectedConverter : IValueConverter
    {
        /// <summary>
        /// The type converter lets XAML set this list as a comma-separated string of member names.
        /// </summary>
        [TypeConverter(typeof(StringToInventoryRunScenarioArrayConverter))]
        public InventoryRunScenario[] StatusList { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no list set, every value converts to false.
            return StatusList != null && StatusList.Contains((InventoryRunScenario)value);
        }
    
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
