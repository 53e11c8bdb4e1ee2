using System.Windows.Controls;
using System.Windows.Input;
using BrasaZa.Services;
using BrasaZa.UI.Wpf.ViewModels.Interfaces;

namespace BrasaZa.UI.Wpf.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Choosing a menu entry makes it the selected navigation item and runs the menu's
        /// navigation command (its Tag); the entry is unselected again so it can be chosen again.
        /// </summary>
        private void Menu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var menu = (ListBox)sender;
            if (menu.SelectedItem is MenuNavigation menuNavigation)
            {
                ((IMainViewModel)DataContext).SelectedNavigationItem = menuNavigation;
                ((ICommand)menu.Tag).Execute(null);
                menu.SelectedItem = null;
            }
        }
    }
}
