using System.Windows.Controls;

namespace BrasaZa.Inventory.Wpf.Views
{
    /// <summary>
    /// Interaction logic for InventoryListView.xaml
    /// </summary>
    public partial class InventoryListView : UserControl
    {
        public InventoryListView()
        {
            InitializeComponent();
        }
    }
}
