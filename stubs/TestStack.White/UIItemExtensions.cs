// Stand-in for TestStack.White's item search extensions (the UI automation library, which no registry serves): the
// calls the functional tests (BrasaZa.FunctionalTests) make to find items within an item.
using System.Linq;
using TestStack.White.UIItems.Finders;

namespace TestStack.White.UIItems.WPFUIItems
{
    public static class UIItemExtensions
    {
        public static T Get<T>(this UIItem item, SearchCriteria criteria) where T : UIItem => UIItem.Find<T>(item.AutomationElement, criteria);

        public static IUIItem[] GetMultiple(this IUIItem item, SearchCriteria criteria) =>
            criteria.FindAll(item.AutomationElement, null).Select(UIItem.Create).ToArray();
    }
}
