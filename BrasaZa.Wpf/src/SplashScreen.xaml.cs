/*
 * Splash window that cancels every close request until its image animation has finished, which it
 * signals through Completed.
 */
using MahApps.Metro.Controls;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace BrasaZa.Wpf
{
	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : MetroWindow
	{
		public SplashScreen()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set once the animation ends; it is waited on from the startup thread and checked before
		/// each close.
		/// </summary>
		public ManualResetEventSlim Completed { get; } = new ManualResetEventSlim();

		private void Image_AnimationCompleted(object sender, RoutedEventArgs e)
		{
			Completed.Set();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (Completed.IsSet)
			{
				base.OnClosing(e);
			}
			else
			{
				e.Cancel = true;
			}
		}
	}
}
