using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrasaZa.OctaneSdk.Wpf.Views
{
    /// <summary>
    /// Interaction logic for OctaneSdkInventoryConfigurationView.xaml
    /// </summary>
    public partial class OctaneSdkInventoryConfigurationView : UserControl
    {
        public OctaneSdkInventoryConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button itself never copies; it focuses the text box and selects everything. Queuing
        /// at Input priority lets the click finish before focus moves to the box.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new System.Action(delegate ()
            {
                TextBox.Focus();
                TextBox.SelectAll();
            }));
        }

        /// <summary>
        /// A setting changed in the view (a text, a selection or a check box): the view model
        /// counts it as a change to save.
        /// </summary>
        private void Setting_Changed(object sender, RoutedEventArgs e)
        {
            ((ViewModels.OctaneSdkInventoryConfigurationViewModel)DataContext).SettingPropertyChangedCommand.Execute();
        }
    }
}
