/*
 * Base class for window objects that wrap a TestStack.White window passed in at construction and
 * expose protected finders for its controls. Lookups go by automation id, by visible text, by
 * index or by class name, and each finder calls Get on the wrapped window when invoked.
 * WindowExists and the tooltip reader add timing on top: a one-second retry when looking for modal
 * windows, and mouse moves with short sleeps.
 */
using System;
using System.Linq;
using System.Threading;
using TestStack.White;
using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.MenuItems;
using TestStack.White.UIItems.TabItems;
using TestStack.White.UIItems.WindowItems;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.Utility;
using TestButton = TestStack.White.UIItems.Button;
using TestIUIItem = TestStack.White.UIItems.IUIItem;
using TestImage = TestStack.White.UIItems.Image;
using TestUIItem = TestStack.White.UIItems.UIItem;
using TestWindow = TestStack.White.UIItems.WindowItems.Window;
using WinPoint = System.Windows.Point;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    public abstract class WindowObject
    {
        private readonly TestWindow _window;

        protected WindowObject(TestWindow window)
        {
            _window = window;
        }

        protected TestWindow ModalWindow(string windowTitle)
        {
            return _window.ModalWindow(windowTitle);
        }

        /// <summary>
        /// Retry.For reruns the lookup for up to one second while it throws. First throws when no
        /// modal window has exactly this title, and any exception, including the timeout, is turned
        /// into false.
        /// </summary>
        public bool WindowExists(string title)
        {
            try
            {
                Retry.For(() => _window.ModalWindows().First(mw => mw.Title == title), TimeSpan.FromSeconds(1));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// With the default index 0, this returns the first text box the indexed search finds in
        /// the window.
        /// </summary>
        protected TextBox TextBox(int index = 0)
        {
            return _window.Get<TextBox>(SearchCriteria.Indexed(index));
        }

        protected TextBox TextBox(string automationId)
        {
            return _window.Get<TextBox>(SearchCriteria.ByAutomationId(automationId));
        }

        /// <summary>
        /// Picks the index-th match among the text boxes that share this automation id.
        /// </summary>
        protected TextBox TextBox(string automationId, int index)
        {
            return _window.Get<TextBox>(SearchCriteria.ByAutomationId(automationId).AndIndex(index));
        }

        protected WPFLabel WpfLabel(string identifier)
        {
            return _window.Get<WPFLabel>(identifier);
        }

        protected Label Label(string automationId)
        {
            return _window.Get<Label>(SearchCriteria.ByAutomationId(automationId));
        }

        protected ListBox ListBox(string automationId)
        {
            return _window.Get<ListBox>(SearchCriteria.ByAutomationId(automationId));
        }

        protected ListView ListView(string automationId)
        {
            return _window.Get<ListView>(SearchCriteria.ByAutomationId(automationId));
        }

        /// <summary>
        /// Matches by displayed text, not by automation id.
        /// </summary>
        protected TestButton Button(string name)
        {
            return Button(SearchCriteria.ByText(name));
        }

        protected TestButton Button(SearchCriteria searchCriteria)
        {
            return _window.Get<TestButton>(searchCriteria);
        }

        protected CheckBox CheckBox(string checkboxAutomationId)
        {
            return _window.Get<CheckBox>(SearchCriteria.ByAutomationId(checkboxAutomationId));
        }

        protected LocationCartesianChart LocationCartesianChart()
        {
            return _window.Get<LocationCartesianChart>(SearchCriteria.ByAutomationId("LocationCartesianChart"));
        }

        /// <summary>
        /// Searches only inside the element of class viewName and collects its items with
        /// automation id "Switch". Position is a zero-based index into that list, so an
        /// out-of-range value throws and a non-button item fails the cast.
        /// </summary>
        protected TestButton Switch(string viewName, int position)
        {
            var objectViewPanel = _window.Get(SearchCriteria.ByClassName(viewName));
            var uiItems = objectViewPanel.GetMultiple(SearchCriteria.ByAutomationId("Switch"));
            return (TestButton)uiItems[position];
        }

        protected TestIUIItem IuiItem(string automationId)
        {
            return _window.Get(SearchCriteria.ByAutomationId(automationId));
        }

        protected WPFComboBox WpfComboBox(string comboBoxAutomationId)
        {
            return _window.Get<WPFComboBox>(SearchCriteria.ByAutomationId(comboBoxAutomationId));
        }

        protected ComboBox ComboBox(string comboBoxAutomationId)
        {
            return _window.Get<ComboBox>(SearchCriteria.ByAutomationId(comboBoxAutomationId));
        }

        protected TestImage Image(string imageAutomationId)
        {
            return _window.Get<TestImage>(SearchCriteria.ByAutomationId(imageAutomationId));
        }

        protected TabPage TabPage(string tabName)
        {
            return _window.Get<TabPage>(SearchCriteria.ByText(tabName));
        }

        protected GroupBox GroupBox(string automationId)
        {
            return _window.Get<GroupBox>(SearchCriteria.ByAutomationId(automationId));
        }

        protected RadioButton RadioButton(SearchCriteria searchCriteria)
        {
            return _window.Get<RadioButton>(searchCriteria);
        }

        protected PopUpMenu PopupMenu()
        {
            return _window.Popup;
        }

        /// <summary>
        /// Moves the mouse 10 pixels above and left of the item's Location, then 10 below and
        /// right, pausing 300 ms each time, before reading the window's tooltip. For Location (100,
        /// 50) the pointer visits (90, 40) and then (110, 60).
        /// </summary>
        protected string ToolTipErrorString(TestUIItem uiItem)
        {
            _window.Mouse.Location = new WinPoint(uiItem.Location.X - 10, uiItem.Location.Y - 10);
            Thread.Sleep(300);
            _window.Mouse.Location = new WinPoint(uiItem.Location.X + 10, uiItem.Location.Y + 10);
            Thread.Sleep(300);
            return _window.ToolTip.Text;
        }
    }
}
