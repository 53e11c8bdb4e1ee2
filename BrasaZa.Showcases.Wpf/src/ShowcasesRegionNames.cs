/*
 * Name constants for the guest region and the host view. The view name equals its type name, which
 * matches its navigation registration.
 */
namespace BrasaZa.Showcases.Wpf
{
    public static class ShowcasesRegionNames
    {
        public const string ShowcaseGuestRegion = "ShowcaseGuestRegion";
    }

    public static class ShowcasesViewNames
    {
        public const string ShowcaseHostView = nameof(ShowcaseHostView);
    }
}
