using System.Windows;
using System.Windows.Controls;

namespace BrasaZa.Direction.Wpf.VisualElements
{
    /// <summary>
    /// Interaction logic for XArrayIcon.xaml
    /// </summary>
    public partial class XArrayIcon : UserControl
    {
        /// <summary>
        /// Code-behind only. The content comes from XArrayIcon.xaml.
        /// </summary>
        public XArrayIcon()
        {
            InitializeComponent();
        }
    }
}
