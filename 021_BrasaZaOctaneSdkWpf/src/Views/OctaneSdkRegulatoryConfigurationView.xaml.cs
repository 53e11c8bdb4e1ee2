namespace BrasaZa.OctaneSdk.Wpf.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OctaneSdkRegulatoryConfigurationView.xaml
    /// </summary>
    public partial class OctaneSdkRegulatoryConfigurationView : UserControl
    {
        /// <summary>
        /// Has no logic of its own; the view is an empty grid.
        /// </summary>
        public OctaneSdkRegulatoryConfigurationView()
        {
            this.InitializeComponent();
        }
    }
}
