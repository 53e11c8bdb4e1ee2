// Stand-in for TestStack.White's UI items (the UI automation library, which no registry serves): the members the
// functional tests (BrasaZa.FunctionalTests) call, each a thin layer over System.Windows.Automation (clicks and keys through the Windows
// input API). An item wraps the automation element it was found as.
using System;
using System.Collections.Generic;
using System.Linq;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using System.Windows.Automation;
using TestStack.White.InputDevices;
using TestStack.White.UIItems.Actions;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.TabItems;
using TestStack.White.WindowsAPI;

namespace TestStack.White.UIItems
{
    public interface IUIItem
    {
        AutomationElement AutomationElement { get; }
        string Name { get; }
        string PrimaryIdentification { get; }
        bool Visible { get; }
    }

    public class UIItem : IUIItem
    {
        /// <summary>The control type an item class is searched as (its own or its nearest base class's).</summary>
        private static readonly Dictionary<Type, ControlType> ControlTypes = new Dictionary<Type, ControlType>
        {
            [typeof(Button)] = ControlType.Button, [typeof(CheckBox)] = ControlType.CheckBox,
            [typeof(RadioButton)] = ControlType.RadioButton, [typeof(TextBox)] = ControlType.Edit,
            [typeof(Label)] = ControlType.Text, [typeof(GroupBox)] = ControlType.Group, [typeof(Image)] = ControlType.Image,
            [typeof(ListBox)] = ControlType.List, [typeof(ComboBox)] = ControlType.ComboBox, [typeof(TabPage)] = ControlType.TabItem,
        };

        protected UIItem()
        {
        }

        /// <summary>
        /// The action listener is dropped here, so no action waits for the application afterwards,
        /// unlike TestStack.White, where items report their actions to the listener.
        /// </summary>
        public UIItem(AutomationElement automationElement, ActionListener actionListener)
        {
            AutomationElement = automationElement;
        }

        public AutomationElement AutomationElement { get; }
        public string Name => AutomationElement.Current.Name;
        public string PrimaryIdentification => AutomationElement.Current.AutomationId;
        public bool Visible => !AutomationElement.Current.IsOffscreen;
        public bool Enabled => AutomationElement.Current.IsEnabled;
        public bool IsFocussed => AutomationElement.Current.HasKeyboardFocus;
        public Rect Bounds => AutomationElement.Current.BoundingRectangle;
        public Point Location => Bounds.TopLeft;
        public Point ClickablePoint => AutomationElement.GetClickablePoint();

        public void Click() => Mouse.Instance.Click(ClickablePoint);
        public void DoubleClick() => Mouse.Instance.DoubleClick(ClickablePoint);
        public void RightClick() => Mouse.Instance.RightClick(ClickablePoint);

        /// <summary>Types the text into the item.</summary>
        public void Enter(string text)
        {
            AutomationElement.SetFocus();
            Keyboard.Instance.Enter(text);
        }

        public void KeyIn(KeyboardInput.SpecialKeys key)
        {
            AutomationElement.SetFocus();
            Keyboard.Instance.PressSpecialKey(key);
        }

        protected TPattern Pattern<TPattern>(AutomationPattern pattern) => (TPattern)AutomationElement.GetCurrentPattern(pattern);

        internal static T Find<T>(AutomationElement container, SearchCriteria criteria) where T : UIItem
        {
            var type = typeof(T);
            while (type != null && !ControlTypes.ContainsKey(type)) type = type.BaseType;
            var element = criteria.Find(container, type == null ? null : ControlTypes[type]);
            return (T)Activator.CreateInstance(typeof(T), element, null);
        }

        /// <summary>An item of the class that fits the element's control type.</summary>
        internal static IUIItem Create(AutomationElement element)
        {
            // Only check boxes, buttons and images get their own class here, and every other
            // element becomes a plain UIItem; TestStack.White's item factory maps many more
            // control types.
            var type = element.Current.ControlType;
            if (type == ControlType.CheckBox) return new CheckBox(element, null);
            if (type == ControlType.Button) return new Button(element, null);
            if (type == ControlType.Image) return new Image(element, null);
            return new UIItem(element, null);
        }
    }

    /// <summary>An item searched within.</summary>
    public class UIItemContainer : UIItem
    {
        public UIItemContainer(AutomationElement automationElement, ActionListener actionListener)
            : base(automationElement, actionListener)
        {
        }

        /// <summary>Every item inside, outermost first.</summary>
        public List<IUIItem> Items => AutomationElement.FindAll(TreeScope.Descendants, Condition.TrueCondition)
            .Cast<AutomationElement>().Select(Create).ToList();

        public T Get<T>() where T : UIItem => Find<T>(AutomationElement, SearchCriteria.All);
        public T Get<T>(string automationId) where T : UIItem => Find<T>(AutomationElement, SearchCriteria.ByAutomationId(automationId));
        public T Get<T>(SearchCriteria criteria) where T : UIItem => Find<T>(AutomationElement, criteria);
        public IUIItem Get(SearchCriteria criteria) => Create(criteria.Find(AutomationElement, null));
    }
}
