namespace BrasaZa.OctaneSdk.Wpf.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for OctaneSdkLocationConfigurationView.xaml
    /// </summary>
    public partial class OctaneSdkLocationConfigurationView : UserControl
    {
        public OctaneSdkLocationConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Copy does not touch the clipboard: it selects the text box contents so the user can copy
        /// them.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // Deferred at Input priority so focus and selection run after the button click has
            // finished; done inline, the click could take focus back and the selection would not
            // stick.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new System.Action(() =>
            {
                this.TextBox.Focus();
                this.TextBox.SelectAll();
            }));
        }

        /// <summary>
        /// A setting changed in the view (a text, a selection or a check box): the view model
        /// counts it as a change to save.
        /// </summary>
        private void Setting_Changed(object sender, RoutedEventArgs e)
        {
            ((ViewModels.OctaneSdkLocationConfigurationViewModel)this.DataContext).SettingPropertyChangedCommand.Execute();
        }
    }
}
