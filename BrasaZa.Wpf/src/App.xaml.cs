/*
 * Starts the application by setting the chart library's deployment key and running the
 * bootstrapper, then tears the application down on exit.
 */
using Arction.Wpf.SemibindableCharting;
using Unity;
using Prism.Events;
using System.Windows;
using System.Windows.Threading;

namespace BrasaZa.Wpf
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			// Set before base startup so the key is in place before any chart control is created.
			SetLightningChartUltimateDeploymentKey();

			base.OnStartup(e);
			
			var bs = new Bootstrapper();
			// Run is async void, so this call returns at its first incomplete await, and the rest
			// of startup continues on the dispatcher after OnStartup returns.
			bs.Run();

			IEventAggregator eventAggregator = bs.Container.Resolve<IEventAggregator>();

			Exit += delegate (object sender, ExitEventArgs args)
			{
				// Publishing before Dispose lets subscribers still reach the settings that Dispose
				// saves and closes.
				eventAggregator.GetEvent<Infrastructure.Events.ApplicationShutdownEvent>().Publish();
				bs.Dispose();
			};
		}

		void SetLightningChartUltimateDeploymentKey()
		{
			LightningChartUltimate.SetDeploymentKey("YOUR-LIGHTNINGCHART-DEPLOYMENT-KEY");
		}
	}
}
