/*
 * Region view names passed to NavigateToShowcase for navigation.
 */
namespace BrasaZa.WamMapper.Wpf
{
    internal static class WamMapperViewNames
    {
        public const string WamMapperView = "WamMapperView";
        public const string WamMapperConfigView = "WamMapperConfigView";
    }
}
