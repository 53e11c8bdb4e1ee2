/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace BrasaZa.Location.Wpf.Views
{
    /// <summary>
    /// Interaction logic for LocationTOISummaryView.xaml
    /// </summary>
    public partial class LocationTOISummaryView : UserControl
    {
        public LocationTOISummaryView()
        {
            // Without this call the control would show none of the elements its XAML defines.
            InitializeComponent();
        }
    }
}
