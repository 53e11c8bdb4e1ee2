/*
 * Plugs the tag memory showcase into a Prism application that uses Unity. The static
 * RegisterModule adds it to the catalog behind four named modules. When Prism later calls
 * Initialize, the module registers one shared data-source manager and adds the access view to the
 * showcase list.
 */
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.TagMemory.Wpf.Properties;
using BrasaZa.TagMemory.Wpf.Views;
using BrasaZa.UI.Infrastructure;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;

namespace BrasaZa.TagMemory.Wpf
{
	/// <inheritdoc />
	public class TagMemoryModule : IModule
	{
		private readonly IUnityContainer _container;
		private readonly IShowcaseViewManager _showcaseViewManager;

		public TagMemoryModule(IUnityContainer container, IShowcaseViewManager showcaseViewManager)
		{
			_container = container;
			_showcaseViewManager = showcaseViewManager;
		}

		/// <summary>
		/// Notifies the module that it has be initialized.
		/// </summary>
		public void Initialize()
		{
			// The container-controlled lifetime makes every resolve of this interface return the
			// same instance.
			_container.RegisterType<ITagMemoryDataSourceManager, TagMemoryDataSourceManager>(new ContainerControlledLifetimeManager());
			_container.Resolve<ITagMemoryDataSourceManager>();

			//register views
			_showcaseViewManager.RegisterShowcase<TagMemoryAccessView>(Resources.TagMemory_ShowcaseName);
		}

		/// <summary>
		/// Registers the module in the ModuleCatalog
		/// </summary>
		/// <param name="moduleCatalog">The module catalog</param>
		public static void RegisterModule(IModuleCatalog moduleCatalog)
		{
			// Prism initializes each listed module before this one, so these strings must match
			// those modules' catalog names.
			var dependsOnModuleName = new[]
			{
				"ServicesModule",
				"DataSourcesModule",
				"ShowcasesModule",
				"ConfigurationModule"
			};
			moduleCatalog.RegisterModule<TagMemoryModule>(dependsOnModuleName);
		}
	}
}
