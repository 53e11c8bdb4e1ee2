/*
 * Code-behind that only builds the XAML-defined content of the unreachable data source view.
 */
using System.Windows.Controls;

namespace BrasaZa.DataSources.Wpf.Views
{
    /// <summary>
    /// Interaction logic for UnreachableDataSourceConfigurationView.xaml
    /// </summary>
    public partial class UnreachableDataSourceConfigurationView : UserControl
    {
        public UnreachableDataSourceConfigurationView()
        {
            InitializeComponent();
        }
        
    }
}
