/*
 * Prism module that registers the session stopwatch and the showcase view manager as
 * container-wide singletons, and registers the host view for navigation. RegisterModule adds the
 * module to the catalog with the data sources and tag logging modules as dependencies, so those
 * initialize first.
 */
using BrasaZa.DataSources;
using BrasaZa.Services;
using BrasaZa.UI.Infrastructure;
using BrasaZa.Showcases.Interfaces;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.Showcases.Wpf.Views;
using BrasaZa.TagLogging;
using BrasaZa.UI.Infrastructure.Interfaces;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using Prism.Unity;

namespace BrasaZa.Showcases.Wpf
{
    public class ShowcasesModule : IModule
    {
        private readonly IUnityContainer _container;

        public ShowcasesModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // Both are registered as singletons, so every resolver shares one stopwatch and one
            // set of registered showcases.
            _container.RegisterType<ISessionStopwatch, SessionStopwatch>(new ContainerControlledLifetimeManager())
                .RegisterType<IShowcaseViewManager, ShowcaseViewManager>(new ContainerControlledLifetimeManager());

            _container.RegisterTypeForNavigation<ShowcaseHostView>();
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<ShowcasesModule>("DataSourcesModule", "TagLoggingModule");
        }
    }
}
