/*
 * Prism module that registers the WPF shell's views and services in the Unity container and then
 * shows the main view. RegisterModule adds it to the catalog with four named module dependencies,
 * so Prism initializes those modules first. Initialize then registers MainView for navigation, the
 * dialog types and the UI manager, adds the About settings page, and navigates MainRegion to
 * MainView.
 */
using BrasaZa.Services.Interfaces;
using BrasaZa.UI.Infrastructure;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.UI.Wpf.Views;
using MahApps.Metro.Controls.Dialogs;
using Unity;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;

namespace BrasaZa.UI.Wpf
{
    public class UIWpfModule : IModule
    {
        public UIWpfModule(IUnityContainer container, IRegionManager regionManager, ISettingsViewManager settingsViewManager)
        {
            _container = container;
            _regionManager = regionManager;
            _settingsViewManager = settingsViewManager;
        }

        public void Initialize()
        {
            _container.RegisterTypeForNavigation<MainView>();
            _container.RegisterType<IDialogs, Dialogs>();
            // Registers the single shared coordinator instance, so every resolution of it returns
            // that same object.
            _container.RegisterInstance(DialogCoordinator.Instance);
            _container.RegisterType<global::BrasaZa.Toi.Wpf.Interfaces.IToiUIManager, global::BrasaZa.Toi.Wpf.ToiUIManager>();
            _settingsViewManager.RegisterSettings<AboutView>("About");
            _regionManager.RequestNavigate("MainRegion", nameof(MainView));
        }

        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<UIWpfModule>("ServicesModule", "ShowcasesModule", "DataSourcesModule", "ToiModule");
        }

        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly ISettingsViewManager _settingsViewManager;
    }
}
