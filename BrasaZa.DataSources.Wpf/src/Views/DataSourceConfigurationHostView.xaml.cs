using System.Windows.Controls;

namespace BrasaZa.DataSources.Wpf.Views
{
    /// <summary>
    /// Interaction logic for DataSourceConfigurationHostView.xaml
    /// </summary>
    public partial class DataSourceConfigurationHostView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceConfigurationHostView"/> class.
        /// </summary>
        public DataSourceConfigurationHostView()
        {
            // The tab control in the XAML hosts the per-source configuration region filled by the
            // view model.
            InitializeComponent();
        }
    }
}
