using BrasaZa.Location.Interfaces;
using BrasaZa.Location.Wpf.Properties;
using BrasaZa.Location.Wpf.Services;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Location.Wpf.Views;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure;
using Microsoft.Practices.Unity;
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
            // These are registered as singletons, so one manager instance is shared across the
            // module.
            _container.RegisterType<ILocationDataSourceManager, LocationDataSourceManager>(new ContainerControlledLifetimeManager());

            _container.RegisterType<ITOIFileSummaryProcess, TOIFileSummaryService>(new ContainerControlledLifetimeManager());
            // Both interfaces are mapped to the same type. Unity keeps a lifetime manager per
            // registration, so each interface may resolve to its own instance.
            _container.RegisterType<ITOIFileSummaryView, TOIFileSummaryService>(new ContainerControlledLifetimeManager());

            // Resolving here creates the singleton now, when the module starts, instead of on
            // first use.
            _container.Resolve<ILocationDataSourceManager>();

            _showcaseViewManager.RegisterShowcase<LocationView, LocationConfigurationView>(Resources.Location_ShowcaseName);
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            // These named modules must load before this one, because it uses the services they
            // register.
            moduleCatalog.RegisterModule<LocationModule>(
                "ServicesModule",
                "DataSourcesModule",
                "ShowcasesModule",
                "ConfigurationModule");
        }
    }
}
