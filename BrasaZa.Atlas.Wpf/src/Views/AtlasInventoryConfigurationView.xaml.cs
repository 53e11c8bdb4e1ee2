using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrasaZa.Atlas.Wpf.Views
{
	public partial class AtlasInventoryConfigurationView : UserControl
	{
		public AtlasInventoryConfigurationView()
		{
			InitializeComponent();
		}

		private void Copy_Click(object sender, RoutedEventArgs e)
		{
			// Deferred at Input priority so focus and selection apply after the button click
			// finishes handling and would otherwise take focus back.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => {
                TextBox.Focus();
                TextBox.SelectAll();
            }));
		}

		/// <summary>
		/// The preset chosen in the list is loaded from the reader, with its filters.
		/// </summary>
		private void Preset_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			((ViewModels.AtlasInventoryConfigurationViewModel)DataContext).LoadProfileCommand.Execute();
		}
	}
}
