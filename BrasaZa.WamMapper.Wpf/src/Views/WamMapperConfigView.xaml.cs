/*
 * Code-behind for the mapper's configuration view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace BrasaZa.WamMapper.Wpf.Views
{
    public partial class WamMapperConfigView : UserControl
    {
        public WamMapperConfigView()
        {
            InitializeComponent();
        }
    }
}
