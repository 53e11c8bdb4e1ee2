namespace BrasaZa.Inventory.Wpf.Views
{
    /// <summary>
    /// Interaction logic for UniqueTagPlotView.xaml
    /// </summary>
    public partial class UniqueTagPlotView
    {
        /// <summary>
        /// Code-behind only wires up the XAML; plotting data comes through the bound view model,
        /// not from here.
        /// </summary>
        public UniqueTagPlotView()
        {
            InitializeComponent();
        }
    }
}
