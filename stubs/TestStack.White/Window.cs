// Stand-in for TestStack.White's windows, menus and tabs (the UI automation library, which no registry serves): the
// members the functional tests (BrasaZa.FunctionalTests) call, over System.Windows.Automation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using TestStack.White.InputDevices;
using TestStack.White.UIItems.Actions;
using TestStack.White.UIItems.MenuItems;
using TestStack.White.Utility;

namespace TestStack.White.UIItems.WindowItems
{
    public class Window : UIItemContainer
    {
        public Window(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public string Title => Name;
        public Mouse Mouse => Mouse.Instance;
        public Keyboard Keyboard => Keyboard.Instance;

        /// <summary>The windows this window owns (its dialogs and message boxes).</summary>
        public List<Window> ModalWindows() => AutomationElement.FindAll(TreeScope.Children,
                new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Window))
            .Cast<AutomationElement>().Select(e => new Window(e, null)).ToList();

        /// <summary>The owned window with this title, waited for up to 5 seconds.</summary>
        public Window ModalWindow(string title) => Retry.For(() => ModalWindows().First(w => w.Title == title), TimeSpan.FromSeconds(5));

        /// <summary>The program's open context menu, or null.</summary>
        public PopUpMenu Popup => FindInProgram(ControlType.Menu, e => new PopUpMenu(e, null));

        /// <summary>The program's tool tip shown now, or null.</summary>
        public ToolTip ToolTip => FindInProgram(ControlType.ToolTip, e => new ToolTip(e, null));

        /// <summary>Pop-ups are top-level windows of their own: searched among all of the program's.</summary>
        private T FindInProgram<T>(ControlType type, Func<AutomationElement, T> create) where T : class
        {
            var element = AutomationElement.RootElement.FindFirst(TreeScope.Descendants, new AndCondition(
                new PropertyCondition(AutomationElement.ProcessIdProperty, AutomationElement.Current.ProcessId),
                new PropertyCondition(AutomationElement.ControlTypeProperty, type)));
            return element == null ? null : create(element);
        }
    }
}

namespace TestStack.White.UIItems.MenuItems
{
    public class PopUpMenu : UIItem
    {
        public PopUpMenu(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public List<Menu> Items => AutomationElement.FindAll(TreeScope.Descendants,
                new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.MenuItem))
            .Cast<AutomationElement>().Select(e => new Menu(e, null)).ToList();

        public Menu Item(string text) => Items.First(m => m.Name == text);
    }

    public class Menu : UIItem
    {
        public Menu(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }
}

namespace TestStack.White.UIItems.TabItems
{
    public class TabPage : UIItem
    {
        public TabPage(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }
}
