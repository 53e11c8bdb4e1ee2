using System.Windows;
using System.Windows.Controls;

namespace BrasaZa.Direction.Wpf.VisualElements
{
    /// <summary>
    /// Interaction logic for XX.xaml
    /// </summary>
    public partial class XX : UserControl
    {
        /// <summary>
        /// Code-behind only. The content comes from XX.xaml.
        /// </summary>
        public XX()
        {
            InitializeComponent();
        }
    }
}
