// Stand-in for TestStack.White's controls (the UI automation library, which no registry serves): the members the
// functional tests (BrasaZa.FunctionalTests) call, over the automation patterns of System.Windows.Automation.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using TestStack.White.UIItems.Actions;

namespace TestStack.White.UIItems
{
    /// <summary>A button; a toggle button (or check box) also has a state.</summary>
    public class Button : UIItem
    {
        public Button(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public ToggleState State
        {
            get => Pattern<TogglePattern>(TogglePattern.Pattern).Current.ToggleState;
            set
            {
                for (var i = 0; i < 3 && State != value; i++) Pattern<TogglePattern>(TogglePattern.Pattern).Toggle();
            }
        }
    }

    public class CheckBox : Button
    {
        public CheckBox(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public bool Checked
        {
            get => State == ToggleState.On;
            set => State = value ? ToggleState.On : ToggleState.Off;
        }

        public string Text => Name;
    }

    public class RadioButton : UIItem
    {
        public RadioButton(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public bool IsSelected
        {
            get => Pattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Current.IsSelected;
            set
            {
                if (value) Select();
            }
        }

        public void Select() => Pattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
    }

    public class TextBox : UIItem
    {
        public TextBox(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public string Text
        {
            get => Pattern<ValuePattern>(ValuePattern.Pattern).Current.Value;
            set => Pattern<ValuePattern>(ValuePattern.Pattern).SetValue(value);
        }
    }

    public class Label : UIItem
    {
        public Label(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public string Text => Name;
    }

    public class WPFLabel : Label
    {
        public WPFLabel(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }

    public class ToolTip : Label
    {
        public ToolTip(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }

    public class GroupBox : UIItemContainer
    {
        public GroupBox(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }

    public class Image : UIItem
    {
        public Image(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }

    /// <summary>A list with columns (a grid view or data grid): its header and rows.</summary>
    public class ListView : UIItem
    {
        public ListView(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public ListViewHeader Header
        {
            get
            {
                var header = AutomationElement.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Header));
                return header == null ? null : new ListViewHeader(header, null);
            }
        }

        public List<ListViewRow> Rows
        {
            get
            {
                var columns = Header?.Columns.Select(c => c.Text).ToList() ?? new List<string>();
                var rows = new OrCondition(
                    new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.DataItem),
                    new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.ListItem));
                return AutomationElement.FindAll(TreeScope.Children, rows).Cast<AutomationElement>()
                    .Select(e => new ListViewRow(e, columns)).ToList();
            }
        }

        public List<ListViewRow> Items => Rows;
    }

    public class ListViewHeader : UIItem
    {
        public ListViewHeader(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public List<ListViewColumn> Columns => AutomationElement.FindAll(TreeScope.Children, Condition.TrueCondition)
            .Cast<AutomationElement>().Select(e => new ListViewColumn(e, null)).ToList();
    }

    public class ListViewColumn : UIItem
    {
        public ListViewColumn(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }

        public string Text => Name;
    }

    public class ListViewRow : UIItem
    {
        private readonly List<string> _columns;

        public ListViewRow(AutomationElement automationElement, List<string> columns) : base(automationElement, null)
        {
            _columns = columns;
        }

        /// <summary>The row's cells, in column order.</summary>
        public ListViewCells Cells => new ListViewCells(AutomationElement.FindAll(TreeScope.Children, Condition.TrueCondition)
            .Cast<AutomationElement>().Select(e => new ListViewCell(e, null)), _columns);
    }

    public class ListViewCell : Label
    {
        public ListViewCell(AutomationElement automationElement, ActionListener actionListener) : base(automationElement, actionListener)
        {
        }
    }

    public class ListViewCells : List<ListViewCell>
    {
        private readonly List<string> _columns;

        public ListViewCells(IEnumerable<ListViewCell> cells, List<string> columns) : base(cells)
        {
            _columns = columns;
        }

        /// <summary>The cell under the column with this header text.</summary>
        public ListViewCell this[string column] => this[_columns.IndexOf(column)];
    }
}
