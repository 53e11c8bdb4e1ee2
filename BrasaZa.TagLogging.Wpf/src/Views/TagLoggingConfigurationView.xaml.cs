/*
 * Code-behind of the tag logging configuration view; its constructor only loads the view's XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace BrasaZa.TagLogging.Wpf.Views
{
    /// <summary>
    /// Interaction logic for TagLoggingConfigurationView.xaml
    /// </summary>
    public partial class TagLoggingConfigurationView : UserControl
    {
        public TagLoggingConfigurationView()
        {
            InitializeComponent();
        }
    }
}
