/*
 * Presents one Xspan reader as inventory, direction, regulatory and tag-memory data sources by
 * handing each interface to its own injected component, while reader-wide facts come from the
 * shared IOctaneReader. Starting an operation subscribes private forwarders to that component's
 * report event and to the reader's streaming-error event, and stopping unsubscribes them after the
 * component stops. Forwarders re-raise each report with this object as sender into delegate fields
 * that the explicit event accessors fill under one lock. Members that several interfaces share,
 * such as IsRunning and IsUserEnabled, are implemented explicitly, so the interface used to reach
 * the object selects the component.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Direction;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Interfaces;
using Prism.Mvvm;
using Org.LLRP.LTK.LLRPV1.Impinj;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk
{
    /// <summary>
    /// An implementation for using the Octane SDK and Xspan readers with the reader explorer application
    /// </summary>
    public class XSpanDataSource : BindableBase, IOctaneInventoryDataSource, IOctaneDirectionDataSource, IOctaneRegulatoryDataSource, ITagMemoryDataSource
    {
        #region Constructor

        internal XSpanDataSource(IOctaneReader octaneReader, IOctaneSdkInventory octaneSdkInventory,
            IOctaneSdkDirection octaneSdkDirection, IOctaneSdkRegulatory octaneSdkRegulatory, IOctaneSdkTagMemory octaneSdkTagMemory)
        {
            // Each of the five components is required, and a null argument throws
            // ArgumentNullException before any back-reference is set.
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
            _octaneSdkInventory = octaneSdkInventory ?? throw new ArgumentNullException(nameof(octaneSdkInventory));
            _octaneSdkDirection = octaneSdkDirection ?? throw new ArgumentNullException(nameof(octaneSdkDirection));
            _octaneSdkRegulatory = octaneSdkRegulatory ?? throw new ArgumentNullException(nameof(octaneSdkRegulatory));
            _octaneSdkTagMemory = octaneSdkTagMemory ?? throw new ArgumentNullException(nameof(octaneSdkTagMemory));

            // Only the inventory and direction components get this object as their parent, because
            // only their interfaces expose ParentDataSource.
            _octaneSdkInventory.ParentDataSource = this;
            _octaneSdkDirection.ParentDataSource = this;
        }

        #endregion

        #region Fields

        /// <summary>
        /// The shared reader connection answers every reader-wide property and raises the
        /// streaming-error event that all three operations forward.
        /// </summary>
        private readonly IOctaneReader _octaneReader;

        private readonly IOctaneSdkInventory _octaneSdkInventory;

        private readonly IOctaneSdkDirection _octaneSdkDirection;

        private readonly IOctaneSdkRegulatory _octaneSdkRegulatory;

        private readonly IOctaneSdkTagMemory _octaneSdkTagMemory;

        /// <summary>
        /// Backing store for SectorNames; the direction-specific view casts it and gets null when
        /// the stored object lacks reset support.
        /// </summary>
        private IDirectionSectorNames _sectorNames;

        /// <summary>
        /// One lock guards every subscriber delegate below, so adding and removing handlers on any
        /// of the events is serialized.
        /// </summary>
        private readonly object _eventWireLock = new object();

        #endregion

        #region IReaderDataSource impementation

        #region Event handlers

        /// <summary>
        /// Holds consumer subscribers for inventory reports; the explicit InventoryReport accessors
        /// fill it and OctaneInventoryOnInventoryReport invokes it.
        /// </summary>
        private EventHandler<InventoryTagReport> _inventoryReportEventHandler;

        private EventHandler<DirectionTagReport> _directionReportEventHandler;

        private event EventHandler<InventoryReaderEvent> _readerEventHandler;

        private EventHandler<TagOperationResult> _tagOperationResultEventHandler;

        /// <summary>
        /// A single delegate is shared by the inventory, direction and tag-memory StreamingError
        /// events, so a subscriber reached through any of those interfaces gets errors raised
        /// during any operation.
        /// </summary>
        private EventHandler<DataSourceException> _streamingErrorEventHandler;
        #endregion

        #region Implementation

        /// <summary>
        /// Hostname of the reader
        /// </summary>
        public string Hostname => _octaneReader.Hostname;

        /// <summary>
        /// Nickname of the data source
        /// </summary>
        public string Nickname
        {
            get => _octaneReader.Nickname;
            set
            {
                // When the current nickname is null the comparison yields false, so assigning null
                // over null still writes and raises PropertyChanged; an equal non-null value
                // returns without notifying.
                if (_octaneReader.Nickname?.Equals(value) ?? false)
                {
                    return;
                }
                _octaneReader.Nickname = value;
                RaisePropertyChanged(nameof(Nickname));
            }
        }

        /// <summary>
        /// Returns a friendly name for the data source kind.
        /// </summary>
        public string DataSourceKind => Properties.Resources.SdkFriendlyName;

        /// <summary>
        /// Unique id of the data source
        /// </summary>
        public string UniqueId => _octaneReader.UniqueId;

        /// <summary>
        /// Returns the model number from the connected reader.
        /// </summary>
        /// <remarks>This method will <b>not</b> throw an exception if there is no valid connection</remarks>
        public uint ModelNumber => _octaneReader.ModelNumber;

        /// <summary>
        /// Returns true when the model number is for an R700
        /// </summary>
        /// <remarks>This method will <b>not</b> throw an exception if there is no valid connection</remarks>
        public bool IsR700 => this.ModelNumber == 2001052u;

        /// <summary>
        /// Determines whether the reader's current regulatory setting is hopping or single channel
        /// </summary>
        public bool IsHoppingRegion => _octaneReader.IsHoppingRegion;

        /// <summary>
        /// The list of Tx Power settings of the reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        public List<double> TxPowersInDbm => _octaneReader.TxPowersInDbm;

        /// <summary>
        /// Determines the current SKU region of the reader
        /// </summary>
        public DataSources.SkuRegion SkuRegion => this.RegulatoryRegion.ToSkuRegion();

        /// <summary>
        /// Returns the regulatory region for the reader.
        /// </summary>
        /// <remarks>Exceptions are logged internally, no null pointer returned</remarks>
        public ENUM_ImpinjRegulatoryRegion RegulatoryRegion => _octaneReader.ImpinjRegulatoryRegion;

        /// <summary>
        /// Returns the enumerated type for the dimensions of the connected reader.
        /// </summary>
        public ReaderDimensionType ReaderDimensionType => ReaderDimensionType.OneDimension;

        /// <summary>
        /// Returns the supported RF modes list of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        public List<uint?> RfModes => _octaneReader.RfModes;

        /// <summary>
        /// Returns the list of supported transmit frequencies of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        public List<double> TxFrequencies => _octaneReader.TxFrequencies;

        /// <summary>
        /// Returns the list of rx sensitivities in -dBm for the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        public List<double> RxSensitivities => _octaneReader.RxSensitivities;

        /// <summary>
        /// Returns the antenna count of the connect reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        public uint AntennaCount => _octaneReader.AntennaCount;

        /// <summary>
        /// The setter goes through SetProperty, which stores the value and raises PropertyChanged
        /// only when it differs from the current one.
        /// </summary>
        IDirectionSectorNames IDirectionDataSource.SectorNames
        {
            get => _sectorNames;
            set => SetProperty(ref _sectorNames, value);
        }

        /// <summary>
        /// This uses an as-cast, so the view returns null whenever the stored object does not
        /// implement IResettableDirectionSectorNames, including before any sector names are set.
        /// </summary>
        IResettableDirectionSectorNames IOctaneDirectionDataSource.SectorNames => _sectorNames as IResettableDirectionSectorNames;

        /// <summary>
        /// IsRunning is implemented per interface: a reference typed as IInventoryDataSource
        /// reports the inventory component and one typed as IDirectionDataSource reports direction,
        /// independently.
        /// </summary>
        bool IInventoryDataSource.IsRunning => _octaneSdkInventory.IsRunning;

        bool IDirectionDataSource.IsRunning => _octaneSdkDirection.IsRunning;

        bool IInventoryDataSource.IsUserEnabled
        {
            get => _octaneSdkInventory.IsUserEnabled;
            set
            {
                if (_octaneSdkInventory.IsUserEnabled.Equals(value))
                {
                    return;
                }
                _octaneSdkInventory.IsUserEnabled = value;
                // nameof drops the interface prefix, so this flag and the direction and tag-memory
                // flags all raise the same property name, IsUserEnabled, and a listener cannot
                // tell from the name which component changed.
                RaisePropertyChanged(nameof(IInventoryDataSource.IsUserEnabled));
            }
        }

        bool IDirectionDataSource.IsUserEnabled
        {
            get => _octaneSdkDirection.IsUserEnabled;
            set
            {
                if (_octaneSdkDirection.IsUserEnabled.Equals(value))
                {
                    return;
                }
                _octaneSdkDirection.IsUserEnabled = value;
                RaisePropertyChanged(nameof(IDirectionDataSource.IsUserEnabled));
            }
        }

        /// <summary>
        /// Inventory Configuration
        /// </summary>
        public IInventoryDataSourceConfiguration InventoryConfiguration => _octaneSdkInventory.InventoryDataSourceConfiguration;

        /// <summary>
        /// The configuration is passed straight to the inventory component, with no validation or
        /// change notification here.
        /// </summary>
        Configuration.DataSourceConfig<Settings> IInventoryDataSource<Settings>.Configuration
        {
            get => _octaneSdkInventory.InventoryConfig;
            set => _octaneSdkInventory.InventoryConfig = value;
        }

        /// <summary>
        /// No settings are passed, so the direction component applies the DirectionConfig it
        /// currently holds; assign Configuration first for new settings to take effect.
        /// </summary>
        Task IDirectionDataSource<Settings>.ApplyCurrentConfiguration()
        {
            return _octaneSdkDirection.ApplyConfiguration();
        }

        Task IInventoryDataSource<Settings>.ApplyCurrentConfiguration()
        {
            return _octaneSdkInventory.ApplyConfiguration();
        }

        Configuration.DataSourceConfig<Settings> IDirectionDataSource<Settings>.Configuration
        {
            get => _octaneSdkDirection.DirectionConfig;
            set => _octaneSdkDirection.DirectionConfig = value;
        }

        /// <summary>
        /// The forwarders are subscribed before the component starts, so the first reports and
        /// errors reach consumers. Each call adds one more subscription, so each StartAsync needs
        /// one matching StopAsync, or every report is forwarded more than once.
        /// </summary>
        Task IInventoryDataSource.StartAsync()
        {
            _octaneSdkInventory.InventoryReport += OctaneInventoryOnInventoryReport;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            return _octaneSdkInventory.StartAsync();
        }

        Task IInventoryDataSource.StopAsync()
        {
            // The component is stopped before the forwarders are removed, so reports raised while
            // it stops still reach consumers.
            _octaneSdkInventory.Stop();
            _octaneSdkInventory.InventoryReport -= OctaneInventoryOnInventoryReport;
            // Inventory, direction and tag memory all add the same handler to the reader's error
            // event. While two operations run, each error is forwarded twice, and stopping one
            // removes only one of those subscriptions.
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;
            return Task.CompletedTask;
        }

        /// <summary>
        /// This mirrors the inventory start: it subscribes the direction forwarder and the shared
        /// error forwarder, then starts the component.
        /// </summary>
        Task IDirectionDataSource.StartAsync()
        {
            _octaneSdkDirection.DirectionReport += DirectionDataSourceOnDirectionReport;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            return _octaneSdkDirection.StartAsync();
        }

        Task IDirectionDataSource.StopAsync()
        {
            _octaneSdkDirection.Stop();
            _octaneSdkDirection.DirectionReport -= DirectionDataSourceOnDirectionReport;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Re-raises the event with this data source as sender. ?.Invoke reads the delegate once,
        /// so a subscriber removed at the same moment cannot cause a null dereference.
        /// </summary>
        private void OctaneInventoryOnReaderEvent(object sender, InventoryReaderEvent rdrEvent)
        {
            _readerEventHandler?.Invoke(this, rdrEvent);
        }

        event EventHandler<InventoryReaderEvent> IInventoryDataSource.InventoryReaderEvent
        {
            add
            {
                // Delegate += is a read-modify-write, so the lock stops concurrent subscriptions
                // from overwriting each other; every event below uses the same pattern.
                lock (_eventWireLock)
                {
                    _readerEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _readerEventHandler -= value;
                }
            }
        }

        event EventHandler<InventoryTagReport> IInventoryDataSource.InventoryReport
        {
            add
            {
                lock (_eventWireLock)
                {
                    _inventoryReportEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _inventoryReportEventHandler -= value;
                }
            }
        }

        event EventHandler<DirectionTagReport> IDirectionDataSource.DirectionReport
        {
            add
            {
                lock (_eventWireLock)
                {
                    _directionReportEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _directionReportEventHandler -= value;
                }
            }
        }

        event EventHandler<TagOperationResult> ITagMemoryDataSource.TagOperationResult
        {
            add
            {
                lock (_eventWireLock)
                {
                    _tagOperationResultEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _tagOperationResultEventHandler -= value;
                }
            }
        }

        /// <summary>
        /// Three interface events share _streamingErrorEventHandler. Subscribing the same handler
        /// through both IInventoryDataSource and IDirectionDataSource adds it twice, so it runs
        /// twice for each error.
        /// </summary>
        event EventHandler<DataSourceException> IInventoryDataSource.StreamingError
        {
            add
            {
                lock (_eventWireLock)
                {
                    _streamingErrorEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _streamingErrorEventHandler -= value;
                }
            }
        }

        event EventHandler<DataSourceException> IDirectionDataSource.StreamingError
        {
            add
            {
                lock (_eventWireLock)
                {
                    _streamingErrorEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _streamingErrorEventHandler -= value;
                }
            }
        }

        event EventHandler<DataSourceException> ITagMemoryDataSource.StreamingError
        {
            add
            {
                lock (_eventWireLock)
                {
                    _streamingErrorEventHandler += value;
                }
            }
            remove
            {
                lock (_eventWireLock)
                {
                    _streamingErrorEventHandler -= value;
                }
            }
        }

        /// <summary>
        /// The component works synchronously, so the returned task is already complete; call
        /// RestoreConfiguration afterwards to go back to the non-temporary settings.
        /// </summary>
        public Task CreateTemporaryConfiguration()
        {
            _octaneSdkInventory.CreateTemporaryConfiguration();
            return Task.CompletedTask;
        }
        public Task RestoreConfiguration()
        {
            _octaneSdkInventory.RestoreConfiguration();
            return Task.CompletedTask;
        }


        /// <summary>
        /// Substitutes this object as the sender, so consumers see the data source rather than the
        /// inner inventory component.
        /// </summary>
        private void OctaneInventoryOnInventoryReport(object sender, InventoryTagReport inventoryTagReport)
        {
            _inventoryReportEventHandler?.Invoke(this, inventoryTagReport);
        }

        private void DirectionDataSourceOnDirectionReport(object sender, DirectionTagReport directionTagReport)
        {
            _directionReportEventHandler?.Invoke(this, directionTagReport);
        }

        private void OctaneTagMemoryOnTagOperationResult(object sender, TagOperationResult tagOperationResult)
        {
            _tagOperationResultEventHandler?.Invoke(this, tagOperationResult);
        }

        /// <summary>
        /// The antenna IDs that are in a valid read configuration
        /// </summary>
        public ReadOnlyCollection<ushort> OptimizedAntennaList => _octaneSdkInventory.OptimizedAntennaList;

        /// <summary>
        /// Is it possible to configure the reader's frequency based on the list of frequencies returned by <see cref="IInventoryDataSource"/>
        /// </summary>
        /// <remarks>Only valid if connected</remarks>
        public bool IsFrequencyConfigurationCapable => _octaneSdkInventory.IsFrequencyConfigurationCapable;

        /// <summary>
        /// Display name of the data source
        /// </summary>
        /// <remarks>
        /// Returns hostname if no nickname has been set; otherwise,
        /// returns the Nickname - hostname
        /// </remarks>
        public string DisplayName => _octaneReader.DisplayName;

        /// <summary>
        /// Smallest possible power step in dBm
        /// </summary>
        /// <remarks>
        /// Will be 0.01 for Xarray/Xspan or 0.25 for R700 or 0 if not connected
        /// </remarks>
        public double MinPowerStepDbm => _octaneReader.MinPowerStepDbm;

        /// <summary>
        /// This is a constant false: this data source never reports an antenna hub.
        /// </summary>
        public bool AntennaHubEnabled { get { return false; } }

        /// <summary>
        /// This is always null, so a caller asking this data source for GPO support must handle a
        /// missing source.
        /// </summary>
        public IGpoDataSource GpoDataSource => null;

        #endregion

        #endregion

        #region IOctaneRegulatory implementation

        /// <summary>
        /// The regulatory members are explicit implementations, reachable only through a reference
        /// typed as IOctaneSdkRegulatory or an interface derived from it; each one forwards
        /// unchanged to the regulatory component.
        /// </summary>
        List<double> IOctaneSdkRegulatory.TxPowers => _octaneSdkRegulatory.TxPowers;

        ObservableCollection<TxChannel> IOctaneSdkRegulatory.TxChannels => _octaneSdkRegulatory.TxChannels;

        List<int> IOctaneSdkRegulatory.Antennas => _octaneSdkRegulatory.Antennas;

        /// <summary>
        /// Awaiting the component lets its exception surface through the returned task.
        /// </summary>
        async Task IOctaneSdkRegulatory.EnableEngineeringMode(EngineeringCredentials engineeringCredentials)
        {
            await _octaneSdkRegulatory.EnableEngineeringMode(engineeringCredentials);
        }

        async Task IOctaneSdkRegulatory.Start(RegulatorySettings regulatorySettings)
        {
            await _octaneSdkRegulatory.Start(regulatorySettings);
        }

        void IOctaneSdkRegulatory.Stop()
        {
            _octaneSdkRegulatory.Stop();
        }
        #endregion

        #region ITagMemoryDataSource implementation

        /// <summary>
        /// Uses TagMemoryAccessConfiguration rather than the component's own
        /// TagMemoryDataSourceConfiguration, so set that property before starting; a null value is
        /// passed on as is.
        /// </summary>
        Task ITagMemoryDataSource.StartReadOperationAsync()
        {
            _octaneSdkTagMemory.TagOperationResult += OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            return _octaneSdkTagMemory.StartReadOperationAsync(TagMemoryAccessConfiguration);
        }

        Task ITagMemoryDataSource.StartWriteOperationAsync()
        {
            _octaneSdkTagMemory.TagOperationResult += OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            return _octaneSdkTagMemory.StartWriteOperationAsync(TagMemoryAccessConfiguration);
        }

        /// <summary>
        /// A plain auto-property with no change notification; it is read at the start of each read
        /// or write operation.
        /// </summary>
        public ITagMemoryDataSourceConfiguration TagMemoryAccessConfiguration { get; set; }

        /// <summary>
        /// Stops the component before unsubscribing, like the other operations, and removes one
        /// subscription of each handler whether the last start was a read or a write.
        /// </summary>
        Task ITagMemoryDataSource.StopAsync()
        {
            _octaneSdkTagMemory.Stop();
            _octaneSdkTagMemory.TagOperationResult -= OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;
            return Task.CompletedTask;
        }

        #endregion
        /// <summary>
        /// Builds the CSV header from the hostname, the inventory settings content and the reader's
        /// power table. InventoryConfig must be non-null, because its Content is read directly.
        /// </summary>
        public string GetCommaSeparatedInventoryConfigurationHeader()
        {
            return OctaneConfigurationStringHelpers.GetCommaSeparatedInventoryConfigurationHeader(Hostname, _octaneSdkInventory.InventoryConfig.Content, TxPowersInDbm);
        }

        /// <summary>
        /// The direction header needs no power table. DirectionConfig must be non-null for the same
        /// reason.
        /// </summary>
        public string GetCommaSeparatedDirectionConfigurationHeader()
        {
            return OctaneConfigurationStringHelpers.GetCommaSeparatedDirectionConfigurationHeader(Hostname, _octaneSdkDirection.DirectionConfig.Content);
        }

        /// <summary>
        /// The regulatory IsRunning reflects only the regulatory component, apart from the
        /// inventory, direction and tag-memory flags.
        /// </summary>
        bool IOctaneSdkRegulatory.IsRunning => _octaneSdkRegulatory.IsRunning;
        /// <summary>
        /// Target of the reader's streaming-error event for every operation; it re-raises each
        /// error to all StreamingError subscribers with this object as sender.
        /// </summary>
        private void OctaneReaderOnStreamingErrorEvent(object sender, DataSourceException dataSourceException)
        {
            _streamingErrorEventHandler?.Invoke(this, dataSourceException);
        }

        bool ITagMemoryDataSource.IsRunning => _octaneSdkTagMemory.IsRunning;

        /// <summary>
        /// Follows the same guard-then-notify pattern as the inventory and direction flags, raising
        /// the change under the name IsUserEnabled.
        /// </summary>
        bool ITagMemoryDataSource.IsUserEnabled
        {
            get => _octaneSdkTagMemory.IsUserEnabled;
            set
            {
                if (_octaneSdkTagMemory.IsUserEnabled.Equals(value))
                {
                    return;
                }
                _octaneSdkTagMemory.IsUserEnabled = value;
                RaisePropertyChanged(nameof(ITagMemoryDataSource.IsUserEnabled));
            }
        }
    }
}
