using System.Windows;
using System.Windows.Controls;

namespace BrasaZa.Location.Wpf.VisualElements
{
    /// <summary>
    /// Interaction logic for XArrayIcon.xaml
    /// </summary>
    public partial class XArrayIcon : UserControl
    {
        /// <summary>
        /// Only loads the markup; the Image has no source set here.
        /// </summary>
        public XArrayIcon()
        {
            InitializeComponent();
        }
    }
}
