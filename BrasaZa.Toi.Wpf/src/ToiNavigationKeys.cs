/*
 * Holds the navigation parameter key that carries the selected tags of interest to the view model.
 */
namespace BrasaZa.Toi.Wpf
{
    public static class ToiNavigationKeys
    {
        public const string SelectedTagsOfInterest = "SelectedTagsOfInterest";
    }
}
