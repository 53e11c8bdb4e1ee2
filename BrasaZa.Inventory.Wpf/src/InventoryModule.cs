/*
 * Adds the inventory feature to a Prism application backed by Unity. Initialize registers the
 * inventory data source manager as one shared instance and the run scenario configurator, then
 * creates the manager straight away. It registers three views for region navigation and the
 * inventory showcase, which pairs a main view with a configuration view. RegisterModule puts the
 * module in the catalog with four named dependencies, which Prism initializes before this module.
 */
using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.Inventory.Wpf.Properties;
using BrasaZa.Inventory.Wpf.Views;
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure;
using BrasaZa.Inventory.Interfaces;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using Prism.Unity;
using BrasaZa.Inventory.Wpf.RunScenarios;

namespace BrasaZa.Inventory.Wpf
{
    public class InventoryModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IShowcaseViewManager _showcaseViewManager;

        public InventoryModule(IUnityContainer container, IShowcaseViewManager showcaseViewManager)
        { 
            _container = container; 
            _showcaseViewManager = showcaseViewManager;
        }

        public void Initialize()
        {
            // The manager uses a container-controlled lifetime, so every resolve returns one
            // shared instance. The configurator has no lifetime manager, so Unity builds a new one
            // on each resolve.
            _container.RegisterType<IInventoryDataSourceManager, InventoryDataSourceManager>(new ContainerControlledLifetimeManager()).RegisterType<IDataSourceRunScenarioConfigurator, DataSourceRunScenarioConfigurator>();

            // Resolving here creates the shared manager while the module initializes, not on its
            // first request. The returned instance is not kept.
            _container.Resolve<IInventoryDataSourceManager>();

            _container.RegisterTypeForNavigation<UniqueTagPlotView>();
            _container.RegisterTypeForNavigation<InventoryListView>();
            _container.RegisterTypeForNavigation<InventoryTableView>();
            
            _showcaseViewManager.RegisterShowcase<InventoryView, InventoryConfigurationView>(Resources.Inventory_ShowcaseName);
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<InventoryModule>(new[] { "ServicesModule", "DataSourcesModule", "ShowcasesModule", "ConfigurationModule" });
        }
    }
}
