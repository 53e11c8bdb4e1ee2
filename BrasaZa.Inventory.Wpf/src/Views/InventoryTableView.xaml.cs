using System.Windows.Controls;

namespace BrasaZa.Inventory.Wpf.Views
{
    /// <summary>
    /// Interaction logic for InventoryTableView.xaml
    /// </summary>
    public partial class InventoryTableView : UserControl
    {
        public InventoryTableView()
        {
            InitializeComponent();
        }
    }
}
