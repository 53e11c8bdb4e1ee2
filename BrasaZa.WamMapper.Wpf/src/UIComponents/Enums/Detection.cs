/*
 * Detection state of a grid square; Clean leaves OutsideMap squares untouched.
 */
namespace BrasaZa.WamMapper.Wpf.UIComponents.Enums
{
    public enum Detection
    {
        OutsideMap,
        Undetected,
        HalfDetected,
        FullyDetected
    } 
}
