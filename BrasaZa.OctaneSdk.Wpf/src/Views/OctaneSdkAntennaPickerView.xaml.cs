/*
 * Code-behind for the antenna picker control; it only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace BrasaZa.OctaneSdk.Wpf.Views
{
    /// <summary>
    /// Interaction logic for OctaneSdkAntennaPickerView.xaml
    /// </summary>
    public partial class OctaneSdkAntennaPickerView : UserControl
    {
        public OctaneSdkAntennaPickerView()
        {
            InitializeComponent();
        }
    }
}
