using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Wpf.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Services.Interfaces;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using Prism.Unity;
using BrasaZa.DataSources.Wpf.Views;
using BrasaZa.UI.Infrastructure;

namespace BrasaZa.DataSources.Wpf
{
    /// <summary>
    /// Data sources module.
    /// </summary>
    public class DataSourcesModule : IModule
    {
        readonly IUnityContainer _container;
        readonly ISettingsViewManager _settingsViewManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourcesModule"/> class.
        /// </summary>
        /// <param name="container">The unity container used to resolve dependencies.</param>
        /// <param name="settingsViewManager">The settings view manager</param>
        public DataSourcesModule(IUnityContainer container, ISettingsViewManager settingsViewManager)
        {
            _container = container;
            _settingsViewManager = settingsViewManager;
        }


        /// <summary>
        /// Module interface implementation, called after the module is created and added to a ModuleCatalog.
        /// </summary>
        public void Initialize()
        {
            // All four services are container-controlled, so every resolution shares one instance;
            // the registry's dictionary in particular must be shared for registrations to be
            // visible to navigation.
            _container
                .RegisterType<IDataSourceLifeTimeManager, DataSourceLifeTimeManager>(new ContainerControlledLifetimeManager())
                .RegisterType<ISdkRegistry, SdkRegistry>(new ContainerControlledLifetimeManager())
                .RegisterType<IDataSourceSettingsManager, DataSourceSettingsManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IConfigurationViewRegistry, ConfigurationViewRegistry>(new ContainerControlledLifetimeManager());


            // The add view is reached by a localized resource name, so navigation requests must
            // use the same resource value rather than the type name.
            _container.RegisterTypeForNavigation<AddDataSourceView>(Properties.Resources.AddDataSource_ViewName);
            _container.RegisterTypeForNavigation<DataSourceConfigurationHostView>("DataSourceConfigurationHostView");
        }


        /// <summary>
        /// Registers the module with the supplied module catalog.
        /// </summary>
        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            // Depends on ServicesModule, which registers the settings view manager this module's
            // constructor takes.
            moduleCatalog.RegisterModule<DataSourcesModule>("ServicesModule");
        }
    }
}
