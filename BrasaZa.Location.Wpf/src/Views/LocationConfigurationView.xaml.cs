/*
 * Code-behind of the location configuration view; its constructor only loads the view's XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace BrasaZa.Location.Wpf.Views
{
    /// <summary>
    /// Interaction logic for LocationConfigurationView.xaml
    /// </summary>
    public partial class LocationConfigurationView : UserControl
    {
        public LocationConfigurationView()
        {
            InitializeComponent();
        }
    }
}
