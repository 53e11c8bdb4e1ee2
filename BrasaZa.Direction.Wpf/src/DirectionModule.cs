/*
 * Prism module that wires the direction showcase into the application. Initialize registers the
 * data source manager as a container-wide singleton and resolves it at once. It then adds
 * DirectionView to the showcases under its localized name. RegisterModule adds this module to the
 * catalog.
 */
using BrasaZa.Direction.Interfaces;
using BrasaZa.Direction.Wpf.Properties;
using BrasaZa.Direction.Wpf.Views;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure;
using Unity;
using Unity.Lifetime;
using Prism.Events;
using Prism.Modularity;

namespace BrasaZa.Direction.Wpf
{
    public class DirectionModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IShowcaseViewManager _showcaseViewManager;
        private readonly IEventAggregator _eventAggregator;

        public DirectionModule(IUnityContainer container, IShowcaseViewManager showcaseViewManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _showcaseViewManager = showcaseViewManager;
            _eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            _container.RegisterType<IDirectionDataSourceManager, DirectionDataSourceManager>(new ContainerControlledLifetimeManager());
            // Resolving right after registration creates the single manager while the module
            // initializes, rather than on its first use elsewhere.
            _container.Resolve<IDirectionDataSourceManager>();

            _showcaseViewManager.RegisterShowcase<DirectionView>(Resources.Direction_ShowcaseName);
        }
        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            // Registers the module type in the catalog, passing the names of five other modules in
            // the same call.
            moduleCatalog.RegisterModule<DirectionModule>(
                                                          "ServicesModule",
                                                          "DataSourcesModule",
                                                          "ToiModule",
                                                          "ShowcasesModule",
                                                          "ConfigurationModule");
        }
    }
}
