/*
 * Code-behind for the add data source view that puts keyboard focus in the host name box once the
 * view has loaded.
 */
using System.Windows.Controls;
using System.Windows;

namespace BrasaZa.DataSources.Wpf.Views
{
    /// <summary>
    /// Interaction logic for AddDataSourceView.xaml
    /// </summary>
    public partial class AddDataSourceView : UserControl
    {
        public AddDataSourceView()
        {
            InitializeComponent();
            this.Loaded += (sender, e) =>
            {
                InputHostnameTextBox.Focus();
            };
        }
    }
}
