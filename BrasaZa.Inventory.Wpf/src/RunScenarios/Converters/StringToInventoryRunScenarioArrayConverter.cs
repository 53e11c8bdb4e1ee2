/*
 * Lets XAML write an InventoryRunScenario array as comma-separated member names, each parsed into
 * one array element.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BrasaZa.Inventory.Wpf.RunScenarios.Converters
{
    public class StringToInventoryRunScenarioArrayConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            // A null value gives an empty array. Parsing is case-sensitive, and an unknown name
            // makes Enum.Parse throw.
            return value == null ? new InventoryRunScenario[] { } : value.ToString().Split(',').Select(s => Enum.Parse(typeof(InventoryRunScenario), s)).OfType<InventoryRunScenario>().ToArray();
        }
    }
}
