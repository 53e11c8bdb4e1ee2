// Stand-in for TestStack.White's list and combo box items (the UI automation library, which no registry serves): the
// members the functional tests (BrasaZa.FunctionalTests) call, over the selection, expand/collapse and value patterns.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using TestStack.White.UIItems.Actions;

namespace TestStack.White.UIItems.ListBoxItems
{
    public class ListItem : UIItem
    {
        public ListItem(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public string Text => Name;

        public void Select() => Pattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();

        /// <summary>Checks the item's check box (or the item itself when it toggles).</summary>
        public void Check()
        {
            var checkBox = AutomationElement.FindFirst(TreeScope.Descendants,
                new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.CheckBox)) ?? AutomationElement;
            new CheckBox(checkBox, null).Checked = true;
        }
    }

    public class ListItems : List<ListItem>
    {
    }

    /// <summary>A list of items (list box or combo box).</summary>
    public abstract class ListControl : UIItem
    {
        protected ListControl(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public ListItems Items
        {
            get
            {
                var items = new ListItems();
                ShowItems(true);
                items.AddRange(AutomationElement.FindAll(TreeScope.Children, new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.ListItem))
                    .Cast<AutomationElement>().Select(e => new ListItem(e, null)));
                ShowItems(false);
                return items;
            }
        }

        public ListItem SelectedItem
        {
            get
            {
                var selected = Pattern<SelectionPattern>(SelectionPattern.Pattern).Current.GetSelection().FirstOrDefault();
                return selected == null ? null : new ListItem(selected, null);
            }
        }

        public string SelectedItemText => SelectedItem?.Text;

        public ListItem Item(int index) => Items[index];
        public void Select(int index) => Items[index].Select();
        public void Select(string text) => Items.First(i => i.Text == text).Select();

        /// <summary>Opens (or closes) the list where its items are only there while it is open.</summary>
        protected virtual void ShowItems(bool show)
        {
        }
    }

    public class ListBox : ListControl
    {
        public ListBox(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }

    public class ComboBox : ListControl
    {
        public ComboBox(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public string EditableText
        {
            get => Pattern<ValuePattern>(ValuePattern.Pattern).Current.Value;
            set => Pattern<ValuePattern>(ValuePattern.Pattern).SetValue(value);
        }

        protected override void ShowItems(bool show)
        {
            var pattern = Pattern<ExpandCollapsePattern>(ExpandCollapsePattern.Pattern);
            if (show) pattern.Expand();
            else pattern.Collapse();
        }
    }

    public class WPFComboBox : ComboBox
    {
        public WPFComboBox(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }
}
