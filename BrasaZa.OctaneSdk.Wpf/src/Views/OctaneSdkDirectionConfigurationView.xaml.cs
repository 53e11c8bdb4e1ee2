using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrasaZa.OctaneSdk.Wpf.Views
{
    /// <summary>
    /// Interaction logic for OctaneSdkDirectionConfigurationView.xaml
    /// </summary>
    public partial class OctaneSdkDirectionConfigurationView : UserControl
    {
        public OctaneSdkDirectionConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copy only focuses the text box and selects all of its text; it never touches the
        /// clipboard. Queued at Input priority so this runs after the click handling finishes.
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
            ((ViewModels.OctaneSdkDirectionConfigurationViewModel)DataContext).SettingPropertyChangedCommand.Execute();
        }
    }
}
