/*
 * Navigation helpers that place the showcase host view in the content region and then request the
 * named showcase inside the host's guest region. One overload also passes tag information as a
 * navigation parameter.
 */
using BrasaZa.Inventory;
using Prism.Regions;

namespace BrasaZa.Showcases.Wpf
{
    public static class RegionManagerShowcaseExtensions
    {
        public static void NavigateToShowcase(this IRegionManager regionManager,
            string showcaseName)
        {
            regionManager.RequestNavigate("ContentRegion", ShowcasesViewNames.ShowcaseHostView);
            regionManager.RequestNavigate(ShowcasesRegionNames.ShowcaseGuestRegion, showcaseName);
        }

        public static void NavigateToShowcaseWithTagInformation(this IRegionManager regionManager,
            string showcaseName, 
            TagInformation tagInfo)
        {
            // The tag information travels under the key "TagInformation", and the receiving view
            // must read that exact key.
            NavigationParameters parameters = new NavigationParameters
            {
                {"TagInformation", tagInfo}
            };

            regionManager.RequestNavigate("ContentRegion", ShowcasesViewNames.ShowcaseHostView);
            regionManager.RequestNavigate(ShowcasesRegionNames.ShowcaseGuestRegion, showcaseName, parameters);
        }

    }
}
