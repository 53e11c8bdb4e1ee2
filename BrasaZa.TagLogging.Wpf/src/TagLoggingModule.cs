/*
 * Prism module for tag logging. Initialize registers the tag log manager in the Unity container as
 * one shared instance and adds the tag logging configuration view to the settings screens under a
 * localized name. RegisterModule adds the module to the catalog, ordered after the module it
 * depends on.
 */
using BrasaZa.Services.Interfaces;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.TagLogging.Wpf.Properties;
using BrasaZa.TagLogging.Wpf.Views;
using BrasaZa.UI.Infrastructure;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using IModule = Prism.Modularity.IModule;

namespace BrasaZa.TagLogging.Wpf
{
    public class TagLoggingModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly ISettingsViewManager _settingsViewManager;

        public TagLoggingModule(IUnityContainer container, ISettingsViewManager settingsViewManager)
        {
            _container = container;
            _settingsViewManager = settingsViewManager;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes the container create one TagLogManager and
            // return that same instance for every ITagLogManager resolve.
            _container.RegisterType<ITagLogManager, TagLogManager>(new ContainerControlledLifetimeManager());

            // The resource string is the name the configuration view is listed under in the
            // settings UI.
            _settingsViewManager.RegisterSettings<TagLoggingConfigurationView>(Resources.TagLogging_SettingName);
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            // Depends on ConfigurationModule, which registers the settings manager the tag log
            // manager reads its settings from.
            moduleCatalog.RegisterModule<TagLoggingModule>("ConfigurationModule");
        }
    }
}
