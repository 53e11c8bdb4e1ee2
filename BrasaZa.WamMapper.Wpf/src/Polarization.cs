/*
 * Antenna polarization of a read; GridSquare counts non-horizontal reads as vertical.
 */
namespace BrasaZa.WamMapper.Wpf
{
    public enum Polarization
    {
        Horizontal,
        Vertical
    }
}
