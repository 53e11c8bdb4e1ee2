/*
 * Runs the splash screen on its own STA thread with its own dispatcher loop, so it keeps animating
 * while the UI thread builds the application.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace BrasaZa.Wpf
{
	class SplashScreenManager
	{
		SplashScreen _splashScreen;
		ManualResetEventSlim _splashScreenInitializedWaiter = new ManualResetEventSlim();

		internal void StartSplashScreen()
		{
			Thread splashScreenThread = new Thread(new ThreadStart(() =>
			{
				_splashScreen = new SplashScreen();

				// Signalled once the window exists, so EndSplashScreen does not read the field
				// before it is assigned.
				_splashScreenInitializedWaiter.Set();

				_splashScreen.Show();

				Dispatcher.Run();
			}));

			splashScreenThread.SetApartmentState(ApartmentState.STA);
			// A background thread, so it does not keep the process alive.
			splashScreenThread.IsBackground = true;
			splashScreenThread.Start();
		}

		internal void EndSplashScreen(Window window)
		{
			// Blocks the caller until the splash exists and its animation has finished.
			_splashScreenInitializedWaiter.Wait();
			_splashScreen.Completed.Wait();

			window.Show();
			window.Activate();

			WindowResizeHelper.ResizeWindowToFitToScreen(window);

			// Close must run on the splash thread, which owns the window.
			_splashScreen.Dispatcher.Invoke(new System.Action(() => _splashScreen.Close()));
		}
	}
}
