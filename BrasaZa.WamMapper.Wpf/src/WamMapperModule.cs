/*
 * Plugs the mapper into a Prism application that uses a Unity container. The constructor
 * subscribes to the event that enables engineering-only features. The mapper showcase, with its
 * main and configuration views, is registered only when that event fires, and the handler then
 * unsubscribes so registration happens once. Initialize registers the config decorator, component
 * manager and map file reader as container-wide singletons, so every consumer shares one reader
 * and its map data. RegisterModule adds this module to the catalog with the other named modules as
 * its dependencies.
 */
using Unity;
using Unity.Lifetime;
using Prism.Events;
using Prism.Modularity;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.WamMapper.Configuration;
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.Properties;
using BrasaZa.WamMapper.Wpf.Views;

namespace BrasaZa.WamMapper.Wpf
{
    public class WamMapperModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IShowcaseViewManager _showcaseViewManager;
        private readonly IEventAggregator _eventAggregator;

        public WamMapperModule(IUnityContainer container, IShowcaseViewManager showcaseViewManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _showcaseViewManager = showcaseViewManager;
            _eventAggregator = eventAggregator;
            // The true argument makes the event keep a strong reference to the handler.
            _eventAggregator.GetEvent<EngineeringOnlyFeaturesEnabledEvent>().Subscribe(RegisterShowcase, true);
        }

        private void RegisterShowcase()
        {
            _showcaseViewManager.RegisterShowcase<WamMapperView, WamMapperConfigView>(Resources.WamMapperShowcaseName);
            _eventAggregator.GetEvent<EngineeringOnlyFeaturesEnabledEvent>().Unsubscribe(RegisterShowcase);
        }

        public void Initialize()
        {
            _container
                .RegisterType<IMapConfigDecorator, MapConfigDecorator>(new ContainerControlledLifetimeManager())
                .RegisterType<IUiComponentManager, UiComponentManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IMapFileReader, MapFileReader>(new ContainerControlledLifetimeManager());
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<WamMapperModule>("ServicesModule", "DataSourcesModule", "ShowcasesModule", 
                "InventoryModule", "ConfigurationModule");
        }
    }
}
