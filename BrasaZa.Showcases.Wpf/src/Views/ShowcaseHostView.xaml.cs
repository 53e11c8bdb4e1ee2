/*
 * Code-behind for the showcase host view. InitializeComponent loads its XAML markup.
 */
using System.Windows.Controls;

namespace BrasaZa.Showcases.Wpf.Views
{
    public partial class ShowcaseHostView : UserControl
    {
        public ShowcaseHostView()
        {
            InitializeComponent();
        }
    }
}
