namespace BrasaZa.Configuration
{
    using BrasaZa.Configuration.Interfaces;
    using Prism.Modularity;
    using Unity;
    using Unity.Lifetime;

    /// <summary>
    /// Registers the settings and profile services. IImportExportManager needs file dialogs and is
    /// registered by the WPF parts.
    /// </summary>
    public class ConfigurationModule : IModule
    {
        private readonly IUnityContainer _container;

        public ConfigurationModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // Shared instances: the preset manager keeps the registered assemblies, and each
            // storage manager serialises its own file access.
            _container
                .RegisterType<ISettingsManager, SettingsManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IPresetProfileManager, PresetProfileManager>(new ContainerControlledLifetimeManager())
                .RegisterType<ICustomProfileManager, CustomProfileManager>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Registered under the name "ConfigurationModule", on which other modules depend.
        /// </summary>
        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.AddModule(new ModuleInfo(nameof(ConfigurationModule), typeof(ConfigurationModule).AssemblyQualifiedName));
        }
    }
}
