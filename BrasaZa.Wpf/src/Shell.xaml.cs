/*
 * Main window that re-fits itself to the screen's work area whenever the display settings change,
 * such as after a resolution change.
 */
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;

namespace BrasaZa.Wpf
{
	/// <summary>
	/// Interaction logic for Shell.xaml
	/// </summary>
	public partial class Shell : MetroWindow
	{
		public Shell()
		{
			InitializeComponent();
			SystemEvents.DisplaySettingsChanged += new EventHandler(OnDisplaySettingsChanged);
		}

		void OnDisplaySettingsChanged(object sender, EventArgs e)
		{
			WindowResizeHelper.ResizeWindowToFitToScreen(this);
		}
	}
}
