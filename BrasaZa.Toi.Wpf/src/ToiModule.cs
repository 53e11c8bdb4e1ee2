/*
 * Sets up the tags-of-interest feature when Prism initializes the module. It registers the view
 * for navigation and the managers in the Unity container, loads the known tags of interest, and
 * feeds each enabled one into the enabled lookup. Because Initialize is async void, it returns to
 * its caller at the await, so the lookup fills only after loading finishes.
 */
using BrasaZa.Services.Interfaces;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Toi.Wpf.Views;
using BrasaZa.UI.Infrastructure;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using Prism.Unity;

namespace BrasaZa.Toi.Wpf
{
    public class ToiModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly ISettingsViewManager _settingsViewManager;

        public ToiModule(IUnityContainer container, ISettingsViewManager settingsViewManager)
        {
            _container = container;
            _settingsViewManager = settingsViewManager;
        }

        public async void Initialize()
        {
            _container.RegisterTypeForNavigation<ToiView>();
            // The two managers are registered as container singletons, so the instances filled
            // here are the same ones injected later, for example into ToiUIManager. The storage
            // manager gets the container's default lifetime.
            _container.RegisterType<ITagsOfInterestManager, TagsOfInterestManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IToiStorageManager, ToiStorageManager>()
                .RegisterType<IEnabledTagOfInterestManager, EnabledTagOfInterestManager>(new ContainerControlledLifetimeManager());

            var tagsOfInterestManager = _container.Resolve<ITagsOfInterestManager>();
            var enabledTagOfInterestManager = _container.Resolve<IEnabledTagOfInterestManager>();

            // The collection must be loaded before it is read below. Otherwise the loop would see
            // no entries and the enabled lookup would stay empty.
            await tagsOfInterestManager.LoadKnownTois();

            foreach (var toi in tagsOfInterestManager.TagsOfInterestCollection)
            {
                if(toi.IsEnabled)
                    enabledTagOfInterestManager.UpdateTagsOfInterestLookup(toi);
            }
        }

        /// <summary>
        /// Adds this module to the Prism catalog so that Prism builds it and calls Initialize.
        /// </summary>
        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.RegisterModule<ToiModule>("ServicesModule");
        }
    }
}
