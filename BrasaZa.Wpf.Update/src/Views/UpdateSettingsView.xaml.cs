using System.Windows.Controls;

namespace BrasaZa.Wpf.Update.Views
{
    /// <summary>
    /// Interaction logic for UpdateSettingsView.xaml
    /// </summary>
    public partial class UpdateSettingsView : UserControl
    {
        public UpdateSettingsView()
        {
            InitializeComponent();
        }
    }
}
