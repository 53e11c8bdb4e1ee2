/*
 * Builds the Prism/Unity application. Modules are found in a Modules folder beside the assembly
 * and are also added from an explicit list, and one BrasaZaSettings object backs eight settings
 * interfaces in the container. Run shows a splash screen on its own thread and lets the base
 * bootstrapper build the container, modules and shell. It then loads the saved data-source
 * settings and connects all of them at once. Connection failures are collected and published only
 * after the splash closes and the main window shows, while a failed scheduled update check is
 * logged rather than thrown.
 */
using BrasaZa.Atlas.Wpf;
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Wpf;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.Inventory.Wpf;
using BrasaZa.Location.Wpf;
using BrasaZa.Services;
using BrasaZa.Showcases.Wpf;
using BrasaZa.Toi;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Toi.Wpf;
using BrasaZa.OctaneSdk.Wpf;
using BrasaZa.Wpf.Services;
using BrasaZa.Wpf.Update;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Direction.Wpf;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.UI.Wpf;
using BrasaZa.WamMapper.Wpf;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using NLog;
using Prism.Events;
using Prism.Modularity;
using Prism.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.TagLogging.Wpf;
using BrasaZa.TagMemory.Wpf;

namespace BrasaZa.Wpf
{
	class Bootstrapper : UnityBootstrapper, IDisposable
	{
		private BrasaZaSettings _brasaZaSettings;
		/// <summary>
		/// Filled by AddDataSources while connections are made, and read by Run after the splash
		/// screen has closed.
		/// </summary>
		private List<DataSourceException> _dataSourceExceptions = new List<DataSourceException>();

		protected override DependencyObject CreateShell()
		{
			return Container.Resolve<Shell>();
		}

		protected override IModuleCatalog CreateModuleCatalog()
		{
			// Resolved beside the executing assembly, not the process's working directory.
			var moduleFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Modules");

			return new DirectoryModuleCatalog() { ModulePath = moduleFolder };
		}

		protected override void ConfigureModuleCatalog()
		{
			// Each module's RegisterModule gets the catalog before the base call, alongside
			// whatever the Modules folder yields.
			ConfigurationModule.RegisterModule(ModuleCatalog);
			DataSourcesModule.RegisterModule(ModuleCatalog);
			ShowcasesModule.RegisterModule(ModuleCatalog);
			WpfUpdateModule.RegisterModule(ModuleCatalog);
			InventoryModule.RegisterModule(ModuleCatalog);
			LocationModule.RegisterModule(ModuleCatalog);
			DirectionModule.RegisterModule(ModuleCatalog);
			WamMapperModule.RegisterModule(ModuleCatalog);
			UIWpfModule.RegisterModule(ModuleCatalog);
			ServicesModule.RegisterModule(ModuleCatalog);
			OctaneSdkModule.RegisterModule(ModuleCatalog);
			AtlasModule.RegisterModule(ModuleCatalog);
			ToiModule.RegisterModule(ModuleCatalog);
			TagLoggingModule.RegisterModule(ModuleCatalog);
			TagMemoryModule.RegisterModule(ModuleCatalog);

			base.ConfigureModuleCatalog();
		}

		protected override void ConfigureContainer()
		{
			base.ConfigureContainer();

			// Constructing the settings opens the SQLite store and applies migrations, so a
			// database failure surfaces here during container setup.
			_brasaZaSettings = new BrasaZaSettings();

			// The same instance is registered under every interface, so all modules share one
			// object and one database context.
			Container.RegisterInstance<IUpdateSettings>(_brasaZaSettings);
			Container.RegisterInstance<IPresetProfileSettings>(_brasaZaSettings);
			Container.RegisterInstance<DataSources.Interfaces.IDataSourceStorageSettings>(_brasaZaSettings);
			Container.RegisterInstance<ISettingsPathInfo>(_brasaZaSettings);
			Container.RegisterInstance<IToiStorageSettings>(_brasaZaSettings);
			Container.RegisterInstance<IToiSettings>(_brasaZaSettings);
			Container.RegisterInstance<IOctaneDiagnosticsSettings>(_brasaZaSettings);
			Container.RegisterInstance<IEngineeringModeSettings>(_brasaZaSettings);
			// Singleton bound to the application dispatcher, captured now on the startup thread.
			Container.RegisterType<IDispatcherWrapper, WpfDispatcher>(new ContainerControlledLifetimeManager(), new InjectionConstructor(Application.Current.Dispatcher));
		}

		protected override Prism.Logging.ILoggerFacade CreateLogger()
		{
			return new NLoggerFacade();
		}

		public override async void Run(bool runWithDefaultConfiguration)
		{
			SplashScreenManager splashManager = new SplashScreenManager();
			// Started before base.Run so the splash animates on its own thread while the modules
			// and shell are built.
			splashManager.StartSplashScreen();

			base.Run(runWithDefaultConfiguration);

			// These services are only resolvable once base.Run has built the container and
			// initialized modules.
			var settingsManager = Container.Resolve<IDataSourceSettingsManager>();
			var dataSourceLifeTimeManager = Container.Resolve<IDataSourceLifeTimeManager>();

			var settings = await settingsManager.LoadAllSettings();

			// Connections start here but are not awaited yet, so the engineering-mode event is
			// published while they run.
			var DataSources = AddDataSources(dataSourceLifeTimeManager, settings);

			var engineeringModeSettings = Container.Resolve<IEngineeringModeSettings>();
			if(engineeringModeSettings.EngineeringModeEnabled)
			{
				var eventAggregator = Container.Resolve<IEventAggregator>();
				eventAggregator.GetEvent<EngineeringOnlyFeaturesEnabledEvent>().Publish();
			}

			// The splash stays up until every connection attempt has finished, whether it
			// succeeded or failed.
			await DataSources;

			splashManager.EndSplashScreen(Application.Current.MainWindow);

			// Published only after the main window has been shown.
			foreach (var e in _dataSourceExceptions)
			{
				Container.Resolve<IEventAggregator>().GetEvent<DataSourceExceptionEvent>().Publish(e);
			}

			var autoChecker = Container.Resolve<IAutoUpdateChecker>();
			try
			{
				// Any failure of the update check is logged as a warning so it cannot abort
				// startup.
				await autoChecker.CheckForScheduledUpdate();
			}
			catch (Exception ex)
			{
				Logger.Log(ex.Message, Prism.Logging.Category.Warn, Prism.Logging.Priority.Medium);
			}
		}

		/// <summary>
		/// Starts one connection per saved setting at once and waits for all of them; with no
		/// settings the wait completes immediately.
		/// </summary>
		private async Task AddDataSources(IDataSourceLifeTimeManager dataSourceLifeTimeManager, List<DataSourceSettings> settings)
		{
			List<Task> tasks = new List<Task>();

			foreach (var s in settings)
			{
				var task = dataSourceLifeTimeManager.AddDataSource(s.Hostname, s.Nickname, s.DataSourceKind, s.UniqueId, s.UseTLS);
				tasks.Add(task);
			}

			try
			{
				await Task.WhenAll(tasks.ToArray());
			}
			catch (DataSourceException)
			{
				// WhenAll rethrows only the first failure, so every faulted task is walked to
				// collect each inner exception; if the first failure is of another type, it is not
				// caught here and propagates to Run.
				foreach (DataSourceException e in tasks.Where(t => t.Exception != null).Select(t => t.Exception.InnerException))
				{
					_dataSourceExceptions.Add(e);
				}
			}
		}

		public void Dispose()
		{
			_brasaZaSettings.Dispose();
		}
	}
}
