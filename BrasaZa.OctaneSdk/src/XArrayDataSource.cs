using BrasaZa.DataSources;
using BrasaZa.Inventory;
using Prism.Mvvm;
// ReSharper disable once RedundantUsingDirective
using BrasaZa.Configuration;
using BrasaZa.Direction;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Location;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Properties;
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.TagMemory;
using Org.LLRP.LTK.LLRPV1.Impinj;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Location.Interfaces;
using BrasaZa.TagMemory.Interfaces;
using Impinj.Location.Algorithms;
using Impinj.Location.Algorithms.Interfaces;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk
{
    /// <summary>
    /// This class is the primary interface with the data provided by the Octane SDK.
    /// It implements multiple interfaces in order to provide features for each kind of data source.
    /// </summary>
    public class XArrayDataSource : BindableBase, IOctaneInventoryDataSource, IOctaneLocationDataSource, IReader,
        IOctaneDirectionDataSource, IDiagnosticDataSource, IOctaneRegulatoryDataSource, ITagMemoryDataSource
    {
        private readonly IOctaneReader _octaneReader;
        private readonly IOctaneSdkInventory _octaneSdkInventory;
        private readonly IOctaneSdkDirection _octaneSdkDirection;
        private readonly IOctaneSdkLocation _octaneSdkLocation;
        private readonly IOctaneSdkRegulatory _octaneSdkRegulatory;
        private readonly IOctaneSdkTagMemory _octaneSdkTagMemory;
        private IDirectionSectorNames _sectorNames;

        /// <summary>
        /// The event handler for the Inventory Tag Report that is exposed by the <see cref="_octaneSdkInventory"/>.
        /// </summary>
        private EventHandler<InventoryTagReport> _inventoryReportEventHandler;

        /// <summary>
        /// The event handler for the Direction Tag Report that is exposed by the <see cref="_octaneSdkDirection"/>.
        /// </summary>
        private EventHandler<DirectionTagReport> _directionReportEventHandler;

        /// <summary>
        /// The event handler for the Location Report that is exposed by <see cref="_octaneSdkLocation"/>.
        /// </summary>
        private EventHandler<LocationTagReport> _locationReportEventHandler;

        /// <summary>
        /// The event handler for the Location Diagnostics Report that is exposed by <see cref="_octaneSdkLocation"/>.
        /// </summary>
        private EventHandler<LocationDiagnosticsReport> _locationDiagnosticsReportEventHandler;
        
        /// <summary>
        /// The event handler for the Tag Operation Result that is exposed by <see cref="_octaneSdkTagMemory"/>.
        /// </summary>
        private EventHandler<TagOperationResult> _tagOperationResultEventHandler;

        /// <summary>
        /// The event handler for the Streaming Error that is exposed by <see cref="_octaneReader"/>.
        /// </summary>
        private EventHandler<DataSourceException> _streamingErrorEventHandler;

        public string DataSourceKind => Resources.SdkFriendlyName;

        /// <summary>
        /// This reader type never reports an antenna hub and exposes no GPO data source.
        /// </summary>
        public bool AntennaHubEnabled => false;

        public IGpoDataSource GpoDataSource { get; } = null;

        public ReaderDimensionType ReaderDimensionType => ReaderDimensionType.TwoDimensions;
        
        private readonly object _eventWireLock = new object();

        /// <summary>
        /// Default constructor for the XArrayDataSource class, which provides a centralized place for accessing features on the off-board XArray.
        /// </summary>
        /// <param name="octaneReader">The instance for the reader that is connected with <see cref="ImpinjReader.Connect(string)"/>.</param>
        /// <param name="octaneSdkInventory">The instance of the configuration that applies to inventory.</param>
        /// <param name="octaneSdkDirection">The instance of the configuration that applies to direction.</param>
        /// <param name="octaneSdkLocation">The instance of the configuration that applies to location.</param>
        /// <param name="octaneSdkRegulatory">The instance of the configuration that applies to regulatory.</param>
        /// <param name="octaneSdkTagMemory">The instance of the configuration that applies to tag memory.</param>
        internal XArrayDataSource(IOctaneReader octaneReader,
            IOctaneSdkInventory octaneSdkInventory,
            IOctaneSdkDirection octaneSdkDirection,
            IOctaneSdkLocation octaneSdkLocation,
            IOctaneSdkRegulatory octaneSdkRegulatory,
            IOctaneSdkTagMemory octaneSdkTagMemory)
        {
            // Every dependency is required; a null argument fails construction immediately instead
            // of surfacing later as a null reference inside a session.
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
            _octaneSdkInventory = octaneSdkInventory ?? throw new ArgumentNullException(nameof(octaneSdkInventory));
            _octaneSdkDirection = octaneSdkDirection ?? throw new ArgumentNullException(nameof(octaneSdkDirection));
            _octaneSdkLocation = octaneSdkLocation ?? throw new ArgumentNullException(nameof(octaneSdkLocation));
            _octaneSdkRegulatory = octaneSdkRegulatory ?? throw new ArgumentNullException(nameof(octaneSdkRegulatory));
            _octaneSdkTagMemory = octaneSdkTagMemory ?? throw new ArgumentNullException(nameof(octaneSdkTagMemory));

            // Attach them to each other
            _octaneSdkInventory.ParentDataSource = this;
            _octaneSdkLocation.ParentDataSource = this;
            _octaneSdkDirection.ParentDataSource = this;
        }

        #region Reader Information

        /// <summary>
        /// Gets the hostname, which may be unique. Cannot be null.
        /// </summary>
        public string Hostname => _octaneReader.Hostname;

        /// <summary>
        /// Gets or sets the nickname of the reader, which may be null or empty.
        /// </summary>
        public string Nickname
        {
            get => _octaneReader.Nickname;
            set
            {
                // When the current nickname is null the comparison yields false, so the assignment
                // always proceeds and raises a change notification, even if the new value is also
                // null.
                if (_octaneReader.Nickname?.Equals(value) ?? false)
                    return;

                _octaneReader.Nickname = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the SerialNumber as the Unique Id, which will always be unique. Cannot be null.
        /// </summary>
        public string UniqueId => _octaneReader.UniqueId;

        /// <summary>
        /// Gets the ModelNumber of the connected reader. This should help differentiate between an R700-IoT connected
        /// and an Speedway R420, as they have very different response-times when it comes to complex operations.
        /// </summary>
        public uint ModelNumber => _octaneReader.ModelNumber;

        /// <summary>
        /// Gets a <c>bool</c> value indicating whether the <see cref="ModelNumber"/> belongs to an R700.
        /// </summary>
        /// <returns>Returns <c>true</c> if the model number is the one of an R700.</returns>
        public bool IsR700 => ModelNumber == 2001052UL;

        /// <summary>
        /// Gets a <c>bool</c> indicating whether the connected reader is associated with a global reader.
        /// This infers whether or not the connected reader has hopping capabilities.
        /// </summary>
        /// <returns>Returns <c>true</c> if the model is associated with a global reader.</returns>
        public bool IsHoppingRegion => _octaneReader.IsHoppingRegion;

        /// <summary>
        /// Gets a <see cref="List{T}"/> containing all of the transmit powers that the <see cref="ImpinjReader"/> is capable of broadcasting.
        /// </summary>
        /// <returns>Returns all of the power levels capable of broadcast for this reader.</returns>
        public List<double> TxPowersInDbm => _octaneReader.TxPowersInDbm;

        /// <summary>
        /// Gets the current union of global or FCC region with the current <see cref="ImpinjRegulatoryRegion"/>.
        /// The global configuration allows the reader to pick a frequency band between the FCC or ETSI (or Hong Kong) bands
        /// and broadcast on it's own.
        /// </summary>
        /// <returns>Returns whether or not the reader is in the Global band, FCC band, or ETSI band.</returns>
        public SkuRegion SkuRegion => _octaneReader.ImpinjRegulatoryRegion.ToSkuRegion();
        
        /// <summary>
        /// Gets an instance of the <see cref="ENUM_ImpinjRegulatoryRegion"/> that is located in the Region field of the ExtendedSettings object, which dictates the frequency band the reader will broadcast on.
        /// </summary>
        /// <returns>Returns an instance of the <see cref="ENUM_ImpinjRegulatoryRegion"/> that was passed into the Region field of the ExtendedSettings object.</returns>
        public ENUM_ImpinjRegulatoryRegion RegulatoryRegion => _octaneReader.ImpinjRegulatoryRegion;

        /// <summary>
        /// Gets a <see cref="List{T}"/> containing all of the <c>uint (uint32)</c> Rf modes that the <see cref="ImpinjReader"/> is capable of broadcasting in.
        /// </summary>
        /// <returns>Returns all of the Rf modes capable of broadcast for this reader.</returns>
        public List<uint?> RfModes => _octaneReader.RfModes;

        /// <summary>
        /// Gets a <see cref="List{T}"/> containing all of the transmit frequencies that the <see cref="ImpinjReader"/> is capable of broadcasting on.
        /// </summary>
        /// <returns>Returns all of the transmit frequencies capable of broadcast for this reader.</returns>
        public List<double> TxFrequencies => _octaneReader.TxFrequencies;

        public List<double> RxSensitivities => _octaneReader.RxSensitivities;

        /// <summary>
        /// Gets the number of antennas that support a tag operation.
        /// </summary>
        public uint AntennaCount => _octaneReader.AntennaCount;

        public string DisplayName => _octaneReader.DisplayName;

        public double MinPowerStepDbm => _octaneReader.MinPowerStepDbm;

        #endregion

        #region Inventory Properties
        public IInventoryDataSourceConfiguration InventoryConfiguration =>
            _octaneSdkInventory.InventoryDataSourceConfiguration;

        public ReadOnlyCollection<ushort> OptimizedAntennaList => _octaneSdkInventory.OptimizedAntennaList;
        
        public bool IsFrequencyConfigurationCapable => _octaneSdkInventory.IsFrequencyConfigurationCapable;
        #endregion

        #region Direction Properties

        /// <summary>
        /// Set through SetProperty so change notification is raised only when a different instance
        /// is assigned.
        /// </summary>
        IDirectionSectorNames IDirectionDataSource.SectorNames
        {
            get => _sectorNames;
            set => SetProperty(ref _sectorNames, value);
        }

        IResettableDirectionSectorNames IOctaneDirectionDataSource.SectorNames => _sectorNames as IResettableDirectionSectorNames;

        #endregion

        #region Regulatory Properties

        List<double> IOctaneSdkRegulatory.TxPowers => _octaneSdkRegulatory.TxPowers;

        ObservableCollection<TxChannel> IOctaneSdkRegulatory.TxChannels => _octaneSdkRegulatory.TxChannels;

        List<int> IOctaneSdkRegulatory.Antennas => _octaneSdkRegulatory.Antennas;

        #endregion

        #region TagMemory Properties

        public ITagMemoryDataSourceConfiguration TagMemoryAccessConfiguration { get; set; }

        #endregion

        #region State Properties

        bool IInventoryDataSource.IsRunning => _octaneSdkInventory.IsRunning;

        bool ILocationDataSource.IsRunning => _octaneSdkLocation.IsRunning;

        bool IDirectionDataSource.IsRunning => _octaneSdkDirection.IsRunning;

        bool IOctaneSdkRegulatory.IsRunning => _octaneSdkRegulatory.IsRunning;

        bool ITagMemoryDataSource.IsRunning => _octaneSdkTagMemory.IsRunning;

        bool IInventoryDataSource.IsUserEnabled
        {
            get => _octaneSdkInventory.IsUserEnabled;
            set
            {
                // The early return keeps PropertyChanged from firing when the value is unchanged,
                // avoiding redundant UI updates.
                if (_octaneSdkInventory.IsUserEnabled.Equals(value))
                    return;

                _octaneSdkInventory.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }

        bool ILocationDataSource.IsUserEnabled
        {
            get => _octaneSdkLocation.IsUserEnabled;
            set
            {
                if (_octaneSdkLocation.IsUserEnabled.Equals(value))
                    return;

                _octaneSdkLocation.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }

        bool IDirectionDataSource.IsUserEnabled
        {
            get => _octaneSdkDirection.IsUserEnabled;
            set
            {
                if (_octaneSdkDirection.IsUserEnabled.Equals(value))
                    return;

                _octaneSdkDirection.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }

        bool ITagMemoryDataSource.IsUserEnabled
        {
            get => _octaneSdkTagMemory.IsUserEnabled;
            set
            {
                if (_octaneSdkTagMemory.IsUserEnabled.Equals(value))
                    return;

                _octaneSdkTagMemory.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Location Properties

        string IReader.Identifier => UniqueId;

        ushort IReader.ComputeWindowSeconds
        {
            // Reads and writes go straight through to the current location configuration content,
            // so replacing LocationConfig changes which object this value comes from.
            get => _octaneSdkLocation.LocationConfig.Content.SpatialConfig.Location.ComputeWindowSeconds;
            set => _octaneSdkLocation.LocationConfig.Content.SpatialConfig.Location
                                     .ComputeWindowSeconds = value;
        }

        /// <summary>
        /// These two values are stored only on this object and are not passed to the location
        /// configuration.
        /// </summary>
        uint IReader.LastCycleDurationMicroSeconds { get; set; }

        ConfidenceSelection IReader.ConfidenceSelection { get; set; }

        #endregion
        
        #region IDataSource Implementation

        /// <summary>
        /// Each feature keeps its own configuration object, so changing the inventory configuration
        /// leaves location and direction untouched.
        /// </summary>
        DataSourceConfig<Settings> IInventoryDataSource<Settings>.Configuration
        {
            get => _octaneSdkInventory.InventoryConfig;
            set => _octaneSdkInventory.InventoryConfig = value;
        }

        DataSourceConfig<Settings> ILocationDataSource<Settings>.Configuration
        {
            get => _octaneSdkLocation.LocationConfig;
            set => _octaneSdkLocation.LocationConfig = value;
        }

        DataSourceConfig<Settings> IDirectionDataSource<Settings>.Configuration
        {
            get => _octaneSdkDirection.DirectionConfig;
            set => _octaneSdkDirection.DirectionConfig = value;
        }

        /// <summary>
        /// Applying only pushes the configuration of the named feature; the others keep what they
        /// last applied.
        /// </summary>
        Task IInventoryDataSource<Settings>.ApplyCurrentConfiguration()
        {
            return _octaneSdkInventory.ApplyConfiguration();
        }

        Task IDirectionDataSource<Settings>.ApplyCurrentConfiguration()
        {
            return _octaneSdkDirection.ApplyConfiguration();
        }

        Task ILocationDataSource<Settings>.ApplyCurrentConfiguration()
        {
            return _octaneSdkLocation.ApplyConfiguration();
        }

        #endregion
        
        #region Inventory Events

        /// <summary>
        /// Handlers are attached before the session starts so that reports raised as soon as the
        /// radio turns on are not missed. Calling StartAsync twice without StopAsync attaches the
        /// handlers twice and every report is then forwarded twice.
        /// </summary>
        Task IInventoryDataSource.StartAsync()
        {
            // Wire up the events that were buffered
            _octaneSdkInventory.InventoryReport += OctaneInventoryOnInventoryReport;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;

            return _octaneSdkInventory.StartAsync();
        }

        /// <summary>
        /// The radio is stopped before the handlers are removed so reports still arriving during
        /// shutdown are forwarded. The returned task is already complete because Stop runs
        /// synchronously.
        /// </summary>
        Task IInventoryDataSource.StopAsync()
        {
            // First, turn off the radio
            _octaneSdkInventory.Stop();

            // Unwire the events that were buffered
            _octaneSdkInventory.InventoryReport -= OctaneInventoryOnInventoryReport;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;

            return Task.CompletedTask;
        }
        #endregion

        #region Location Events

        Task ILocationDataSource.StartAsync()
        {
            // Wire up the events that were buffered
            _octaneSdkLocation.LocationReport += LocationDataSourceOnLocationReport;
            _octaneSdkLocation.DiagnosticsReport += LocationDataSourceOnDiagnosticsReport;
            // The reader's streaming error event is shared by inventory, location, direction and
            // tag memory sessions; each session adds its own subscription, so two sessions running
            // together forward each error twice until one of them stops.
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;

            return _octaneSdkLocation.StartAsync();
        }

        Task ILocationDataSource.StopAsync()
        {
            // First, turn off the radio
            _octaneSdkLocation.Stop();

            // Unwire the events that were buffered
            _octaneSdkLocation.LocationReport -= LocationDataSourceOnLocationReport;
            _octaneSdkLocation.DiagnosticsReport -= LocationDataSourceOnDiagnosticsReport;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;

            return Task.CompletedTask;
        }
        #endregion
        
        #region Direction Events

        Task IDirectionDataSource.StartAsync()
        {
            _octaneSdkDirection.DirectionReport += DirectionDataSourceOnDirectionReport;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;

            return _octaneSdkDirection.StartAsync();
        }

        Task IDirectionDataSource.StopAsync()
        {
            // First, turn off the radio
            _octaneSdkDirection.Stop();

            // Unwire the events that were buffered
            _octaneSdkDirection.DirectionReport -= DirectionDataSourceOnDirectionReport;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;

            return Task.CompletedTask;
        }
        #endregion

        #region Regulatory

        /// <summary>
        /// Unlike the other sessions, regulatory runs attach no report or streaming error handlers
        /// here, so errors raised during a regulatory run are not forwarded to StreamingError
        /// listeners.
        /// </summary>
        async Task IOctaneSdkRegulatory.Start(RegulatorySettings regulatorySettings)
        {
            await _octaneSdkRegulatory.Start(regulatorySettings);
        }

        void IOctaneSdkRegulatory.Stop()
        {
            _octaneSdkRegulatory.Stop();
        }

        #endregion

        #region TagMemory 
        
        /// <summary>
        /// Read and write operations attach the same handlers, so starting one while the other is
        /// still running doubles the forwarded results until StopAsync is called once for each
        /// start.
        /// </summary>
        Task ITagMemoryDataSource.StartReadOperationAsync()
        {
            _octaneSdkTagMemory.TagOperationResult += OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;

            // TagMemoryAccessConfiguration is an auto-property with no default, so it is null
            // unless a caller sets it before starting.
            return _octaneSdkTagMemory.StartReadOperationAsync(TagMemoryAccessConfiguration);
        }

        Task ITagMemoryDataSource.StartWriteOperationAsync()
        {
            _octaneSdkTagMemory.TagOperationResult += OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;

            return _octaneSdkTagMemory.StartWriteOperationAsync(TagMemoryAccessConfiguration);
        }

        Task ITagMemoryDataSource.StopAsync()
        {
            _octaneSdkTagMemory.Stop();
            _octaneSdkTagMemory.TagOperationResult -= OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;

            return Task.CompletedTask;
        }

        #endregion
        
        #region Observables

        /// <summary>
        /// Reports are forwarded with this data source as the sender, so listeners see the data
        /// source rather than the inner inventory object. The null-conditional invoke skips
        /// forwarding when no listener is attached.
        /// </summary>
        private void OctaneInventoryOnInventoryReport(object sender, InventoryTagReport inventoryTagReport)
        {
            _inventoryReportEventHandler?.Invoke(this, inventoryTagReport);
        }

        event EventHandler<InventoryTagReport> IInventoryDataSource.InventoryReport
        {
            add
            {
                // Subscription changes are serialized on one lock shared by every forwarded event;
                // the invoke side reads the delegate field without locking, which relies on
                // delegates being immutable so a concurrent add or remove never corrupts an
                // in-flight call.
                lock (_eventWireLock)
                    _inventoryReportEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _inventoryReportEventHandler -= value;
            }
        }

        private void DirectionDataSourceOnDirectionReport(object sender, DirectionTagReport directionTagReport)
        {
            _directionReportEventHandler?.Invoke(this, directionTagReport);
        }

        event EventHandler<DirectionTagReport> IDirectionDataSource.DirectionReport
        {
            add
            {
                lock (_eventWireLock)
                    _directionReportEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _directionReportEventHandler -= value;
            }
        }

        private void LocationDataSourceOnLocationReport(object sender, LocationTagReport locationTagReport)
        {
            _locationReportEventHandler?.Invoke(this, locationTagReport);
        }

        event EventHandler<LocationTagReport> ILocationDataSource.LocationReport
        {
            add
            {
                lock (_eventWireLock)
                    _locationReportEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _locationReportEventHandler -= value;
            }
        }

        private void LocationDataSourceOnDiagnosticsReport(object sender, LocationDiagnosticsReport locationDiagnosticsReport)
        {
            _locationDiagnosticsReportEventHandler?.Invoke(this, locationDiagnosticsReport);
        }

        event EventHandler<LocationDiagnosticsReport> ILocationDataSource.LocationDiagnosticsReport
        {
            add
            {
                lock (_eventWireLock)
                    _locationDiagnosticsReportEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _locationDiagnosticsReportEventHandler -= value;
            }
        }

        private void OctaneTagMemoryOnTagOperationResult(object sender, TagOperationResult tagOperationResult)
        {
            _tagOperationResultEventHandler?.Invoke(this, tagOperationResult);
        }

        event EventHandler<TagOperationResult> ITagMemoryDataSource.TagOperationResult
        {
            add
            {
                lock (_eventWireLock)
                    _tagOperationResultEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _tagOperationResultEventHandler -= value;
            }
        }

        private void OctaneReaderOnStreamingErrorEvent(object sender, DataSourceException dataSourceException)
        {
            _streamingErrorEventHandler?.Invoke(this, dataSourceException);
        }

        public event EventHandler<InventoryReaderEvent> InventoryReaderEvent;

        event EventHandler<DataSourceException> IInventoryDataSource.StreamingError
        {
            // All four StreamingError events add to and remove from this one shared delegate, so a
            // listener subscribed through two interfaces is invoked twice per error, and removing
            // it through any interface detaches one copy.
            add
            {
                lock (_eventWireLock)
                    _streamingErrorEventHandler += value;
            }
            remove
            {lock (_eventWireLock)
                _streamingErrorEventHandler -= value;
            }
        }

        event EventHandler<DataSourceException> IDirectionDataSource.StreamingError
        {
            add
            {
                lock (_eventWireLock)
                    _streamingErrorEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _streamingErrorEventHandler -= value;
            }
        }

        event EventHandler<DataSourceException> ILocationDataSource.StreamingError
        {
            add
            {
                lock (_eventWireLock)
                    _streamingErrorEventHandler += value;
            }
            remove
            {lock (_eventWireLock)
                _streamingErrorEventHandler -= value;
            }
        }

        event EventHandler<DataSourceException> ITagMemoryDataSource.StreamingError
        {
            add
            {
                lock (_eventWireLock)
                    _streamingErrorEventHandler += value;
            }
            remove
            {
                lock (_eventWireLock)
                    _streamingErrorEventHandler -= value;
            }
        }

        #endregion

        #region Settings Manipulation

        /// <summary>
        /// Only the inventory configuration is saved temporarily; location and direction
        /// configurations are not covered by this call or by RestoreConfiguration.
        /// </summary>
        public Task CreateTemporaryConfiguration()
        {
            _octaneSdkInventory.CreateTemporaryConfiguration();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Restores the inventory configuration captured by CreateTemporaryConfiguration.
        /// </summary>
        public Task RestoreConfiguration()
        {
            _octaneSdkInventory.RestoreConfiguration();

            return Task.CompletedTask;
        }

        async Task IOctaneSdkRegulatory.EnableEngineeringMode(EngineeringCredentials engineeringCredentials)
        {
            await _octaneSdkRegulatory.EnableEngineeringMode(engineeringCredentials);
        }

        #endregion

        #region Octane Rendering Methods

        /// <summary>
        /// The header reflects the configuration object currently held, which may differ from what
        /// was last applied to the reader.
        /// </summary>
        public string GetCommaSeparatedInventoryConfigurationHeader()
        {
            return OctaneConfigurationStringHelpers.
                GetCommaSeparatedInventoryConfigurationHeader(Hostname, _octaneSdkInventory.InventoryConfig.Content, TxPowersInDbm);
        }

        public string GetCommaSeparatedDirectionConfigurationHeader()
        {
            return OctaneConfigurationStringHelpers.
                GetCommaSeparatedDirectionConfigurationHeader(Hostname, _octaneSdkDirection.DirectionConfig.Content);
        }

        public string GetCommaSeparatedLocationConfigurationHeader()
        {
            return OctaneConfigurationStringHelpers.
                GetCommaSeparatedLocationConfigurationHeader(Hostname, _octaneSdkLocation.LocationConfig.Content);
        }

        #endregion
    }
}
