// Stand-in for TestStack.White's custom items (the UI automation library, which no registry serves): the members the
// functional tests (BrasaZa.FunctionalTests) call to declare and read their own item class.
using System;
using System.Windows.Automation;
using TestStack.White.UIItems.Actions;

namespace TestStack.White.UIItems.Custom
{
    /// <summary>An item class of the tests' own; its items are searched within through Container.</summary>
    public abstract class CustomUIItem : UIItem
    {
        protected CustomUIItem(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        protected CustomUIItem()
        {
        }

        public UIItemContainer Container => new UIItemContainer(AutomationElement, null);
    }

    public enum CustomUIItemType
    {
        ToolTip,
    }

    /// <summary>The control type a custom item class stands for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ControlTypeMappingAttribute : Attribute
    {
        public ControlTypeMappingAttribute(CustomUIItemType controlType, WindowsFramework framework)
        {
        }
    }
}

namespace TestStack.White.UIItems
{
    public enum WindowsFramework
    {
        Win32,
    }
}

namespace TestStack.White.UIItems.Actions
{
    /// <summary>Told of the actions done on an item (nothing listens in this stand-in).</summary>
    public interface ActionListener
    {
    }
}
