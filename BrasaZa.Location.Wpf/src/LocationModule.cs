/*
 * Prism module that registers the location services in the Unity container and adds the location
 * showcase with its main and configuration views.
 */
using BrasaZa.Location.Interfaces;
using BrasaZa.Location.Wpf.Properties;
using BrasaZa.Location.Wpf.Services;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Location.Wpf.Views;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure;
using Unity;
using Unity.Lifetime;
using Prism.Events;
using Prism.Modularity;

namespace BrasaZa.Location.Wpf
{
    public class LocationModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IShowcaseViewManager _showcaseViewManager;
        private readonly IEventAggregator _eventAggregator;

        public LocationModule(
            IUnityContainer container,
            IShowcaseViewManager showcaseViewManager,
            IEventAggregator eventAggregator)
        {
            _container = container;
            _showcaseViewManager = showcaseViewManager;
            _eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            // Registered with container lifetime, so every resolve returns the same manager.
            _container.RegisterType<ILocationDataSourceManager, LocationDataSourceManager>(new ContainerControlledLifetimeManager());

            // One service for both interfaces: the summary view hears what the tag processing
            // reports. Unity 5 keeps a lifetime per registration, so the class is the singleton
            // and both interfaces map to it.
            _container.RegisterType<TOIFileSummaryService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ITOIFileSummaryProcess, TOIFileSummaryService>();
            _container.RegisterType<ITOIFileSummaryView, TOIFileSummaryService>();

            // Resolving the manager right after registration creates its single instance while the
            // module initializes, not on first use.
            _container.Resolve<ILocationDataSourceManager>();

            _showcaseViewManager.RegisterShowcase<LocationView, LocationConfigurationView>(Resources.Location_ShowcaseName);
        }

        /// <summary>
        /// Adds this module to the catalog with the four named modules as dependencies, which Prism
        /// initializes before this one.
        /// </summary>
        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<LocationModule>(
                "ServicesModule",
                "DataSourcesModule",
                "ShowcasesModule",
                "ConfigurationModule");
        }
    }
}
