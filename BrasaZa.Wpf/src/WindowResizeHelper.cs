/*
 * Shrinks a window that is taller or wider than the work area so that it fits.
 */
using System.Windows;

namespace BrasaZa.Wpf
{
	public static class WindowResizeHelper
	{
		public static void ResizeWindowToFitToScreen(Window window)
		{
			// Each axis is checked on its own: a window 1200 high in a 1040-high work area becomes
			// 1040 high with its top at 0, and its width is left alone if it already fits.
			if (window.ActualHeight > SystemParameters.WorkArea.Height)
			{
				window.Height = SystemParameters.WorkArea.Height;
				window.Top = 0;
			}

			if (window.ActualWidth > SystemParameters.WorkArea.Width)
			{
				window.Width = SystemParameters.WorkArea.Width;
				window.Left = 0;
			}
		}
	}
}
