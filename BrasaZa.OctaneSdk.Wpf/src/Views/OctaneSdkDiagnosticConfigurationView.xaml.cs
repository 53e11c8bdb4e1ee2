/*
 * Code-behind of the Octane SDK diagnostic configuration view; the constructor only builds the
 * view from its XAML.
 */
namespace BrasaZa.OctaneSdk.Wpf.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OctaneSdkDiagnosticConfigurationView.xaml
    /// </summary>
    public partial class OctaneSdkDiagnosticConfigurationView : UserControl
    {
        public OctaneSdkDiagnosticConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
