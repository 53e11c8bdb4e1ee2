/*
 * Only loads the view's XAML; this code-behind sets no data context.
 */
using System.Windows.Controls;
using BrasaZa.Toi.Wpf.ViewModels.Interfaces;
using BrasaZa.UI.Infrastructure;
using Unity;

namespace BrasaZa.Toi.Wpf.Views
{
    public partial class ToiView : UserControl
    {
        public ToiView()
        {
            InitializeComponent();
        }
    }
}
