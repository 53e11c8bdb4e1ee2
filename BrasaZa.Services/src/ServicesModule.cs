/*
 * Prism module that registers the settings view manager in Unity on initialization.
 */
using BrasaZa.Services.Interfaces;
using BrasaZa.UI.Infrastructure;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;

namespace BrasaZa.Services
{
    public class ServicesModule :
        IModule
    {
		private readonly IUnityContainer _container;

        public ServicesModule(
            IUnityContainer container)
        {
            _container = container;
        }

		public void Initialize()
		{
			// The container-controlled lifetime gives one shared instance per container, so all
			// registrations collect in one menu list.
			_container.RegisterType<ISettingsViewManager, SettingsViewManager>(new ContainerControlledLifetimeManager());
		}

		public static void RegisterModule(IModuleCatalog moduleCatalog)
		{
			moduleCatalog.RegisterModule<ServicesModule>();
		}
	}
}
