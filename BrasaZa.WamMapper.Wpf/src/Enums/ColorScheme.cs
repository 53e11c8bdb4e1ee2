/*
 * Colour modes; DynamicLabel treats only HeatMap specially when picking counts.
 */
namespace BrasaZa.WamMapper.Wpf.Enums
{
    public enum ColorScheme
    {
        SingleReport,
        BothPolarizations,
        HeatMap
    }
}
