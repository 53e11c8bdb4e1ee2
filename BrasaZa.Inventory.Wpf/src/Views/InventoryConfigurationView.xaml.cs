namespace BrasaZa.Inventory.Wpf.Views
{
    /// <summary>
    /// Interaction logic for InventoryConfigurationView.xaml
    /// </summary>
    public partial class InventoryConfigurationView
    {
        /// <summary>
        /// Code-behind only builds the XAML; settings logic lives elsewhere.
        /// </summary>
        public InventoryConfigurationView()
        {
            InitializeComponent();
        }
    }
}
