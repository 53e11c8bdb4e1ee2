/*
 * Heat-map sub-modes; the two single-polarization ones make DynamicLabel show that polarization.
 */
namespace BrasaZa.WamMapper.Wpf.Enums
{
    public enum HeatMapScheme
    {
        BothPolarizations,
        HorizontalOnly,
        VerticalOnly
    }
}
