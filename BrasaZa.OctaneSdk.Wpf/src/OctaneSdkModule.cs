using System;
using Prism.Events;
using Prism.Modularity;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.DataSources.Wpf.Interfaces;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Location.Interfaces;
using BrasaZa.Direction.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics;
using BrasaZa.OctaneSdk.Diagnostics.Rdd;
using BrasaZa.OctaneSdk.Diagnostics.Rdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Fdd;
using BrasaZa.OctaneSdk.Diagnostics.Fdd.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.OctaneSdk.Wpf.Views;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.UI.Infrastructure;

namespace BrasaZa.OctaneSdk.Wpf
{
    /// <summary>
    /// OctaneSdkModule adds data source implementations that interface to an Octane Reader
    /// </summary>
    public class OctaneSdkModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly ISdkRegistry _sdkRegistry;
        private readonly IConfigurationViewRegistry _configurationViewRegistry;
        private readonly IPresetProfileManager _presetProfileManager;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Constructs an OctaneSdkModule.
        /// A Prism module constructor will be called by the ModuleManager with resolved references to each parameterized shared object.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="sdkRegistry">The SDK Registry</param>
        /// <param name="configurationViewRegistry">The ConfigurationView Registry</param>
        /// <param name="presetProfileManager">The PresetProfile Manager</param>
        /// <param name="eventAggregator">The applications eventAggregator</param>
        public OctaneSdkModule(
            IUnityContainer container,
            ISdkRegistry sdkRegistry,
            IConfigurationViewRegistry configurationViewRegistry,
            IPresetProfileManager presetProfileManager,
            IEventAggregator eventAggregator)
        {
            _container = container;
            _sdkRegistry = sdkRegistry;
            _configurationViewRegistry = configurationViewRegistry;
            _presetProfileManager = presetProfileManager;
            _eventAggregator = eventAggregator;

            // true keeps a strong reference to the handler, so the subscription survives even when
            // nothing else holds this module.
            _eventAggregator.GetEvent<EngineeringOnlyFeaturesEnabledEvent>()
                            .Subscribe(RegisterEngineeringOnlyConfigurationViews, true);
        }

        /// <summary>
        /// Registers the regulatory screen the first time engineering features are enabled, then
        /// unsubscribes so later publishes never register it twice.
        /// </summary>
        private void RegisterEngineeringOnlyConfigurationViews()
        {
            _configurationViewRegistry.RegisterDataSourceConfigurationView<
                IOctaneRegulatoryDataSource,
                OctaneSdkRegulatoryConfigurationView>();

            // The same method group passed to Subscribe must be given here, or the handler stays
            // registered.
            _eventAggregator.GetEvent<EngineeringOnlyFeaturesEnabledEvent>().Unsubscribe(RegisterEngineeringOnlyConfigurationViews);
        }

        /// <summary>
        /// Initialization
        /// - Register the SDK factory and diagnostic services
        /// - Register New ConfigurationViews
        /// </summary>
        public void Initialize()
        {
            // configuration view
            _container.RegisterTypeForNavigation<OctaneSdkAntennaPickerView>();

            // Registrations without a lifetime manager are transient in Unity, so each resolve
            // builds a new instance.
            _container.RegisterType<IDiagnosticFileTimer, DiagnosticFileDiagnosticFileTimer>();
            _container.RegisterType<IDiagnosticsClient, DiagnosticsClient>();
            _container.RegisterType<IOctaneConfigurationManager, OctaneConfigurationManager>();
            _container.RegisterType<IDiagnosticPipeline, DiagnosticPipeline>();
            _container.RegisterType<IRddFileManager, RddFileManager>();
            // The two recorders are container-controlled, so every resolve returns one shared
            // instance; dropping the lifetime manager would give each consumer its own recorder.
            _container.RegisterType<IRddRecorder, RddRecorder>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IFddRecorder, FddRecorder>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IDiagnosticFileManager, DiagnosticFileManager>();
            // Profile import and export for the configuration manager, through the file dialogs.
            _container.RegisterType<IImportExportManager, ImportExportManager>();
            _sdkRegistry.RegisterSdkFactory<OctaneSdkDataSourceFactory>();

            // Each screen is keyed by its data source interface; inventory, location and direction
            // are closed over the Octane Settings type, so other Settings types do not match.
            _configurationViewRegistry.RegisterDataSourceConfigurationView<IInventoryDataSource<Impinj.OctaneSdk.Settings>, OctaneSdkInventoryConfigurationView>();
            _configurationViewRegistry.RegisterDataSourceConfigurationView<ILocationDataSource<Impinj.OctaneSdk.Settings>, OctaneSdkLocationConfigurationView>();
            _configurationViewRegistry.RegisterDataSourceConfigurationView<IDiagnosticDataSource, OctaneSdkDiagnosticConfigurationView>();
            _configurationViewRegistry.RegisterDataSourceConfigurationView<IDirectionDataSource<Impinj.OctaneSdk.Settings>, OctaneSdkDirectionConfigurationView>();
            // This screen type comes from BrasaZa.DataSources.Wpf, not from this assembly.
            _configurationViewRegistry.RegisterDataSourceConfigurationView<IUnreachableDataSource, BrasaZa.DataSources.Wpf.Views.UnreachableDataSourceConfigurationView>();

            // configuration string formatter
            _presetProfileManager.RegisterConfigurationAssembly<OctaneConfigurationString>();
        }

        /// <summary>
        /// Register the OctaneSdkModule as a concrete Prism Module.
        /// OctaneSdkModule must initialize after/load after the InventoryModule, LocationModule, DirectionModule, TagMemoryModule, DataSourcesModule, and ConfigurationModule are initialized.
        /// </summary>
        /// <param name="moduleCatalog">The module catalog that prism should use to create a module instance.</param>
        public static void RegisterModule(IModuleCatalog moduleCatalog)
        {
            // These strings must equal the other modules' catalog names exactly; Prism initializes
            // them first and rejects a dependency it cannot find.
            moduleCatalog.RegisterModule<OctaneSdkModule>(new[] { "InventoryModule", "LocationModule", "DirectionModule", "TagMemoryModule", "DataSourcesModule", "ConfigurationModule" });
        }
    }
}
