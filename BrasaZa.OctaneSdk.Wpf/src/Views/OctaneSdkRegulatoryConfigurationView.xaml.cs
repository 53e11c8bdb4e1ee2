namespace BrasaZa.OctaneSdk.Wpf.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OctaneSdkRegulatoryConfigurationView.xaml
    /// </summary>
    public partial class OctaneSdkRegulatoryConfigurationView : UserControl
    {
        /// <summary>
        /// Has no logic of its own.
        /// </summary>
        public OctaneSdkRegulatoryConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
