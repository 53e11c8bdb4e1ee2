using System.Windows.Controls;

namespace BrasaZa.Direction.Wpf.Views
{
    /// <summary>
    /// Interaction logic for DirectionView.xaml
    /// </summary>
    public partial class DirectionView : UserControl
    {
        /// <summary>
        /// Code-behind only. The view is bound to its view model through XAML.
        /// </summary>
        public DirectionView()
        {
            InitializeComponent();
        }
    }
}
