using System.Windows.Controls;

namespace BrasaZa.Inventory.Wpf.Views
{
    /// <summary>
    /// Interaction logic for InventoryView.xaml
    /// </summary>
    public partial class InventoryView : UserControl
    {
        public InventoryView()
        {
            InitializeComponent();
        }
    }
}
