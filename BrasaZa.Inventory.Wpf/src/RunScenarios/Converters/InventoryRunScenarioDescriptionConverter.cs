/*
 * WPF one-way converter that parses the bound value's text as an InventoryRunScenario and shows
 * its Description attribute text, falling back to the member name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace BrasaZa.Inventory.Wpf.RunScenarios.Converters
{
    [ValueConversion(typeof(string), typeof(string))]
    public class InventoryRunScenarioDescriptionConverter : IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            var attribArray = fieldInfo.GetCustomAttributes(false);

            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }

            // Only the first custom attribute is checked; if it is not a DescriptionAttribute, the
            // member name is returned.
            var attrib = attribArray[0] as DescriptionAttribute;
            return attrib != null ? attrib.Description : enumObj.ToString();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var inventoryRunScenario = (InventoryRunScenario)Enum.Parse(typeof(InventoryRunScenario), value.ToString());
            return GetEnumDescription(inventoryRunScenario);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing back is not supported, so an empty string is returned.
            return string.Empty;
        }
    }
}
