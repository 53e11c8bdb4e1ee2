/*
 * Holds the region navigation name for the view; it matches the ToiView type name.
 */
namespace BrasaZa.Toi.Wpf
{
    public static class ToiViewNames
    {
        public const string ToiDetailsView = "ToiView";
    }
}
