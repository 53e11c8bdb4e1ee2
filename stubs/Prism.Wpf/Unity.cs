// Stand-in for Prism 6's Prism.Unity (UnityBootstrapper and RegisterTypeForNavigation) on Unity 5, written from
// the calls this program makes (BrasaZa.Wpf Bootstrapper and App, the modules).
namespace Prism.Unity
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using global::Unity;
    using global::Unity.Lifetime;
    using Prism.Events;
    using Prism.Logging;
    using Prism.Modularity;
    using Prism.Mvvm;
    using Prism.Regions;

    public static class UnityExtensions
    {
        /// <summary>
        /// Registers T as the navigation target of that name (the type name when none is given).
        /// </summary>
        public static IUnityContainer RegisterTypeForNavigation<T>(this IUnityContainer container, string name = null)
            => container.RegisterType(typeof(object), typeof(T), name ?? typeof(T).Name);
    }

    /// <summary>
    /// Runs in this order: the logger, the module catalog (created, then configured), the container (created,
    /// then configured: with the default configuration the Prism services are registered as single instances),
    /// the view-model locator's factory (the container), the shell (the region manager set on it and its regions
    /// registered; then InitializeShell), and the modules, through the module manager.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        private bool _useDefaultConfiguration = true;

        public IUnityContainer Container { get; protected set; }

        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run() => Run(true);

        public virtual void Run(bool runWithDefaultConfiguration)
        {
            _useDefaultConfiguration = runWithDefaultConfiguration;
            Logger = CreateLogger();
            ModuleCatalog = CreateModuleCatalog();
            ConfigureModuleCatalog();
            Container = CreateContainer();
            ConfigureContainer();
            ViewModelLocator.SetDefaultViewModelFactory(type => Container.Resolve(type));
            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell();
            }
            InitializeModules();
        }

        protected virtual ILoggerFacade CreateLogger() => new DebugLogger();

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        /// <summary>
        /// Unity 5 keeps one singleton per mapping, so each service is registered as an instance: one shared object.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            if (!_useDefaultConfiguration)
            {
                return;
            }
            Container.RegisterInstance<IUnityContainer>(Container, new ExternallyControlledLifetimeManager());
            Container.RegisterInstance<ILoggerFacade>(Logger);
            Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterInstance<IRegionManager>(new RegionManager(Container));
            Container.RegisterInstance<IModuleManager>(new ModuleManager(ModuleCatalog, Container));
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules() => Container.Resolve<IModuleManager>().Run();

        private class DebugLogger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority) => Debug.WriteLine($"{category} ({priority}): {message}");
        }
    }
}
