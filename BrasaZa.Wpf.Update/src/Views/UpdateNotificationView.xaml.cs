/*
 * Code-behind for the update notification control; its constructor only loads the XAML markup
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrasaZa.Wpf.Update.Views
{
    /// <summary>
    /// Interaction logic for UpdateNotificationView.xaml
    /// </summary>
    public partial class UpdateNotificationView : UserControl
    {
        public UpdateNotificationView()
        {
            InitializeComponent();
        }
    }
}
