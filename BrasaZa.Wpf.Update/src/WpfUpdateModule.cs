/*
 * Prism module that wires the update feature into the application. Initialize registers the
 * factory, the updater and the scheduled checker in the Unity container, then adds the update
 * settings view to the settings sidebar under a localized name. The static RegisterModule adds
 * this module to a catalog.
 */
using BrasaZa.Services.Interfaces;
using BrasaZa.UI.Infrastructure;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Views;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;

namespace BrasaZa.Wpf.Update
{
    public class WpfUpdateModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly ISettingsViewManager _settingsViewManager;

        public WpfUpdateModule(IUnityContainer container, ISettingsViewManager settingsViewManager)
        {
            _container = container;
            _settingsViewManager = settingsViewManager;
        }


        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes each registration a singleton, so every
            // resolve of these interfaces within the container shares one instance.
            _container.RegisterType<IUpdateFactory, UpdateFactory>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IUpdater, Updater>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAutoUpdateChecker, AutoUpdateChecker>(new ContainerControlledLifetimeManager());

            _settingsViewManager.RegisterSettings<UpdateSettingsView>(Properties.Resources.UpdateSettings_Sidebar_Name);
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<WpfUpdateModule>("ServicesModule");
        }
    }
}
