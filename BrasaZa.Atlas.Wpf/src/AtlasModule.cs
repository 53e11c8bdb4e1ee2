/*
 * Registers the Atlas data-source factory and the inventory configuration view when the module
 * initializes, and holds back the regulatory configuration view until an engineering-only event is
 * published. The constructor subscribes to that event, and its handler registers the view and then
 * unsubscribes itself.
 */
using BrasaZa.Atlas.Wpf.Views;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.DataSources.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure;
using BrasaZa.UI.Infrastructure.Events;
using Unity;
using Prism.Events;
using Prism.Modularity;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.Atlas.Regulatory.Interfaces;

namespace BrasaZa.Atlas.Wpf
{
	public class AtlasModule : IModule
	{
		private readonly IUnityContainer _container;
		private readonly ISdkRegistry _sdkRegistry;
		private readonly IConfigurationViewRegistry _configurationViewRegistry;
		private readonly IEventAggregator _eventAggregator;

		public AtlasModule(
			IUnityContainer container,
			ISdkRegistry sdkRegistry,
			IConfigurationViewRegistry configurationViewRegistry,
			IEventAggregator eventAggregator)
		{
			_container = container;
			_sdkRegistry = sdkRegistry;
			_configurationViewRegistry = configurationViewRegistry;
			_eventAggregator = eventAggregator;

			// Passing true keeps a strong reference to this handler, so the subscription stays
			// alive until the handler unsubscribes.
			_eventAggregator
				.GetEvent<EngineeringOnlyFeaturesEnabledEvent>()
				.Subscribe(RegisterEngineeringOnlyConfigurationViews, true);
		}

		private void RegisterEngineeringOnlyConfigurationViews()
		{
			_configurationViewRegistry
				.RegisterDataSourceConfigurationView<IAtlasRegulatoryDataSource, AtlasRegulatoryConfigurationView>();

			// Unsubscribing after the first registration stops later publishes of the event from
			// registering the same view again.
			_eventAggregator
				.GetEvent<EngineeringOnlyFeaturesEnabledEvent>()
				.Unsubscribe(RegisterEngineeringOnlyConfigurationViews);
		}

		public void Initialize()
		{
			// The factory is registered here, not in the constructor, because this runs when the
			// module is initialized.
			_sdkRegistry.RegisterSdkFactory<AtlasDataSourceFactory>();
			_configurationViewRegistry.RegisterDataSourceConfigurationView<IAtlasInventoryDataSource, AtlasInventoryConfigurationView>();
		}

		public static void RegisterModule(IModuleCatalog moduleCatalog)
		{
			moduleCatalog.RegisterModule<AtlasModule>(
				"InventoryModule",
				"DataSourcesModule",
				"ConfigurationModule");
		}
	}
}
