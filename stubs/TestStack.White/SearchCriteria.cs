// Stand-in for TestStack.White's search criteria (the UI automation library, which no registry serves): the members
// the functional tests (BrasaZa.FunctionalTests) call, as automation conditions. An automation id names its element whatever its control
// type; any other criterion finds elements of the control type of the item class asked for.
using System.Linq;
using System.Windows.Automation;

namespace TestStack.White.UIItems.Finders
{
    public class SearchCriteria
    {
        private readonly Condition _condition;
        private readonly bool _identifies;
        private readonly int _index;
        private readonly string _description;

        private SearchCriteria(Condition condition, bool identifies, int index, string description)
        {
            _condition = condition;
            _identifies = identifies;
            _index = index;
            _description = description;
        }

        public static SearchCriteria All => new SearchCriteria(Condition.TrueCondition, false, 0, "any");

        public static SearchCriteria ByAutomationId(string automationId) =>
            new SearchCriteria(new PropertyCondition(AutomationElement.AutomationIdProperty, automationId), automationId != "", 0, "AutomationId=" + automationId);

        public static SearchCriteria ByText(string text) =>
            new SearchCriteria(new PropertyCondition(AutomationElement.NameProperty, text), false, 0, "Name=" + text);

        public static SearchCriteria ByClassName(string className) =>
            new SearchCriteria(new PropertyCondition(AutomationElement.ClassNameProperty, className), true, 0, "ClassName=" + className);

        public static SearchCriteria Indexed(int index) => All.AndIndex(index);

        public SearchCriteria AndIndex(int index) => new SearchCriteria(_condition, _identifies, index, _description);

        public AutomationElement[] FindAll(AutomationElement container, ControlType controlType)
        {
            var condition = _identifies || controlType == null
                ? _condition
                : new AndCondition(_condition, new PropertyCondition(AutomationElement.ControlTypeProperty, controlType));
            return container.FindAll(TreeScope.Descendants, condition).Cast<AutomationElement>().Skip(_index).ToArray();
        }

        public AutomationElement Find(AutomationElement container, ControlType controlType) =>
            FindAll(container, controlType).FirstOrDefault() ?? throw new ElementNotAvailableException($"No element found ({this})");

        public override string ToString() => $"{_description}, index {_index}";
    }
}
