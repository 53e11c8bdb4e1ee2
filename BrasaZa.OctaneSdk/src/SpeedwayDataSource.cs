/*
 * Presents one reader as a data source for inventory, regulatory work, tag memory access and
 * diagnostics by forwarding members to four injected objects: the reader itself, an inventory
 * facade, a regulatory facade and a tag memory facade. Start calls subscribe private relay methods
 * to the facades' and reader's events, and stop calls stop the facade and unsubscribe them. Each
 * relay re-raises its event with this object as sender, to subscribers added through the explicit
 * interface events. Those subscriber lists are four private delegates whose add and remove
 * accessors share one lock, and user-enabled changes raise PropertyChanged through BindableBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using JetBrains.Annotations;
using Org.LLRP.LTK.LLRPV1.Impinj;
using Prism.Mvvm;

namespace BrasaZa.OctaneSdk
{
    public class SpeedwayDataSource : BindableBase, IOctaneInventoryDataSource, IOctaneDataSource, IOctaneRegulatoryDataSource, ITagMemoryDataSource, IDiagnosticDataSource
    {
        private readonly IOctaneReader _octaneReader;
        private readonly IOctaneSdkInventory _octaneSdkInventory;
        private readonly IOctaneSdkRegulatory _octaneSdkRegulatory;
        private readonly IOctaneSdkTagMemory _octaneSdkTagMemory;
        /// <summary>
        /// Subscriber lists behind the explicit interface events; the relay methods invoke them
        /// with this object as sender, and the add and remove accessors change them under
        /// _eventWireLock.
        /// </summary>
        private event EventHandler<InventoryReaderEvent> _readerEventHandler;
        private EventHandler<InventoryTagReport> _inventoryReportEventHandler;
        private EventHandler<TagOperationResult> _tagOperationResultEventHandler;
        /// <summary>
        /// Shared by both the inventory and tag memory StreamingError events, so a handler added
        /// through either interface gets reader streaming errors during either kind of run, and
        /// removing it through either interface removes it from the same list.
        /// </summary>
        private EventHandler<DataSourceException> _streamingErrorEventHandler;

        /// <summary>
        /// Serializes add and remove on all four delegate fields; raising is not locked, but
        /// ?.Invoke reads the field once, so a list changed mid-raise does not affect that raise.
        /// </summary>
        private readonly object _eventWireLock = new object();


        internal SpeedwayDataSource([NotNull] IOctaneReader octaneReader, [NotNull] IOctaneSdkInventory octaneSdkInventory, [NotNull] IGpoDataSource gpoDataSource, [NotNull] IOctaneSdkRegulatory octaneSdkRegulatory, [NotNull] IOctaneSdkTagMemory octaneSdkTagMemory)
        {
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
            _octaneSdkInventory = octaneSdkInventory ?? throw new ArgumentNullException(nameof(octaneSdkInventory));
            _octaneSdkRegulatory = octaneSdkRegulatory ?? throw new ArgumentNullException(nameof(octaneSdkRegulatory));
            _octaneSdkTagMemory = octaneSdkTagMemory ?? throw new ArgumentNullException(nameof(octaneSdkTagMemory));

            GpoDataSource = gpoDataSource ?? throw new ArgumentNullException(nameof(gpoDataSource));

            // Gives the inventory facade a back reference to this data source as its parent.
            _octaneSdkInventory.ParentDataSource = this;
        }
        

        public string Hostname => _octaneReader.Hostname;

        public string Nickname
        {
            get
            {
                return _octaneReader.Nickname;
            }

            set
            {
                // When the current nickname is null the comparison yields null, not true, so the
                // value is written and PropertyChanged raised even if the new value is also null;
                // an equal non-null value returns without notifying.
                if (_octaneReader.Nickname?.Equals(value) == true)
                {
                    return;
                }

                _octaneReader.Nickname = value;
                RaisePropertyChanged();
            }
        }

        bool IInventoryDataSource.IsUserEnabled
        {
            get
            {
                return _octaneSdkInventory.IsUserEnabled;
            }

            set
            {
                // Only a real change is written and announced, so assigning the current value
                // again raises no PropertyChanged.
                if (_octaneSdkInventory.IsUserEnabled.Equals(value))
                {
                    return;
                }

                _octaneSdkInventory.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }

        public string DataSourceKind => Properties.Resources.SdkFriendlyName;

        public string UniqueId => _octaneReader.UniqueId;

        public uint ModelNumber => _octaneReader.ModelNumber;

        public bool IsR700 => ModelNumber == 2001052;

        public bool IsHoppingRegion => _octaneReader.IsHoppingRegion;

        public List<double> TxPowersInDbm => _octaneReader.TxPowersInDbm;

        public SkuRegion SkuRegion => _octaneReader.ImpinjRegulatoryRegion.ToSkuRegion();

        public ENUM_ImpinjRegulatoryRegion RegulatoryRegion => _octaneReader.ImpinjRegulatoryRegion;

        public ReaderDimensionType ReaderDimensionType => ReaderDimensionType.ZeroDimension;

        public List<uint?> RfModes => _octaneReader.RfModes;

        public List<double> TxFrequencies => _octaneReader.TxFrequencies;

        public List<double> RxSensitivities => _octaneReader.RxSensitivities;

        public uint AntennaCount => _octaneReader.AntennaCount;

        bool IInventoryDataSource.IsRunning => _octaneSdkInventory.IsRunning;

        Task IInventoryDataSource.StartAsync()
        {
            // The relays are subscribed before the facade starts, so events raised while it is
            // starting already reach them.
            _octaneSdkInventory.InventoryReport += OctaneInventoryOnInventoryReport;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            _octaneSdkInventory.GpiChanged += OctaneInventoryOnReaderEvent;
            return _octaneSdkInventory.StartAsync();
        }

        Task IInventoryDataSource.StopAsync()
        {
            // The facade is stopped first and the relays are unhooked afterwards; nothing here is
            // awaited, so a completed task is returned.
            _octaneSdkInventory.Stop();
            _octaneSdkInventory.InventoryReport -= OctaneInventoryOnInventoryReport;
            // -= removes a single subscription of this relay; if a tag memory start also
            // subscribed it, that subscription stays and streaming errors keep reaching
            // subscribers.
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;
            _octaneSdkInventory.GpiChanged -= OctaneInventoryOnReaderEvent;
            return Task.CompletedTask;
        }

        public IInventoryDataSourceConfiguration InventoryConfiguration => _octaneSdkInventory.InventoryDataSourceConfiguration;

        #region Octane Inventory Configuration Configuration

        /// <summary>
        /// Pass-through to the inventory facade's settings wrapper; ApplyCurrentConfiguration asks
        /// that facade to apply the settings it holds.
        /// </summary>
        public DataSourceConfig<Settings> Configuration
        {
            get { return _octaneSdkInventory.InventoryConfig; }
            set { _octaneSdkInventory.InventoryConfig = value; }
        }

        public Task ApplyCurrentConfiguration()
        {
            return _octaneSdkInventory.ApplyConfiguration();
        }

        #endregion //settings for brasaza access
        
        /// <summary>
        /// Handles <see cref="IOctaneSdkInventory.GpiChanged"/> -> <see cref="InventoryReaderEvent"/> relays.
        /// </summary>
        private void OctaneInventoryOnReaderEvent(object sender, InventoryReaderEvent rdrEvent)
        {
            // Settings are read at the moment of each event, so the flags follow whatever
            // configuration the inventory facade holds right then.
            Settings inventoryConfiguration = _octaneSdkInventory.InventoryConfig.Content;

            if (rdrEvent is GpiChangedReaderEvent gpiChanged)
            {
                // True only when auto-stop is GPI-triggered and both the level and the port match
                // this event; for example, with auto-stop set to port 1, a change on port 1 to the
                // configured level sets it, while the same change on port 2 leaves it false.
                gpiChanged.IsAutoStop =
                    inventoryConfiguration.AutoStop.Mode == AutoStopMode.GpiTrigger
                 && inventoryConfiguration.AutoStop.GpiLevel == gpiChanged.Level
                 && inventoryConfiguration.AutoStop.GpiPortNumber == gpiChanged.PortNum;

                // Same test against the auto-start settings; one event can be flagged as both when
                // both triggers name the same port and level.
                gpiChanged.IsAutoStart =
                     inventoryConfiguration.AutoStart.Mode == AutoStartMode.GpiTrigger
                  && inventoryConfiguration.AutoStart.GpiLevel == gpiChanged.Level
                  && inventoryConfiguration.AutoStart.GpiPortNumber == gpiChanged.PortNum;
            }

            // Events of any other kind pass through unchanged, and with no subscribers nothing is
            // raised.
            _readerEventHandler?.Invoke(this, rdrEvent);
        }

        event EventHandler<InventoryReaderEvent> IInventoryDataSource.InventoryReaderEvent
        {
            add
            {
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

        /// <summary>
        /// Handles <see cref="IOctaneSdkInventory.InventoryReport"/> -> <see cref="InventoryTagReport"/> relays.
        /// </summary>
        private void OctaneInventoryOnInventoryReport(object sender, InventoryTagReport inventoryTagReport)
        {
            // Re-raises with this data source as sender, so subscribers never see the facade
            // object.
            _inventoryReportEventHandler?.Invoke(this, inventoryTagReport);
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

        /// <summary>
        /// Filled by subscribers; OctaneTagMemoryOnTagOperationResult forwards the tag memory
        /// facade's results into it.
        /// </summary>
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
        /// Handles <see cref="IOctaneReader.StreamingErrorEvent"/> -> <see cref="DataSourceException"/>.
        /// </summary>
        private void OctaneReaderOnStreamingErrorEvent(object sender, DataSourceException dataSourceException)
        {
            _streamingErrorEventHandler?.Invoke(this, dataSourceException);
        }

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

        /// <summary>
        /// Adds to and removes from the same delegate as the inventory StreamingError event above.
        /// </summary>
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
        /// Both of these run the inventory facade's synchronous call and return a completed task;
        /// saving and restoring the settings happens inside that facade.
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

        public ReadOnlyCollection<ushort> OptimizedAntennaList => _octaneSdkInventory.OptimizedAntennaList;

        public bool IsFrequencyConfigurationCapable => _octaneSdkInventory.IsFrequencyConfigurationCapable;

        public string DisplayName => _octaneReader.DisplayName;

        public bool AntennaHubEnabled => _octaneReader.AntennaHubEnabled;

        public double MinPowerStepDbm => _octaneReader.MinPowerStepDbm;

        public IGpoDataSource GpoDataSource { get; }

        /// <inheritdoc />
        List<double> IOctaneSdkRegulatory.TxPowers => _octaneSdkRegulatory.TxPowers;

        /// <inheritdoc />
        ObservableCollection<TxChannel> IOctaneSdkRegulatory.TxChannels => _octaneSdkRegulatory.TxChannels;

        /// <inheritdoc />
        List<int> IOctaneSdkRegulatory.Antennas => _octaneSdkRegulatory.Antennas;

        /// <summary>
        /// Regulatory members are explicit IOctaneSdkRegulatory implementations that only forward
        /// to the regulatory facade, so callers reach them only through that interface.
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

        /// <summary>
        /// Passes whatever TagMemoryAccessConfiguration holds at this moment, so it has to be set
        /// first. The relays are attached even when the tag memory facade is not user-enabled, in
        /// which case the facade returns without starting the reader.
        /// </summary>
        Task ITagMemoryDataSource.StartReadOperationAsync()
        {
            _octaneSdkTagMemory.TagOperationResult += OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            return _octaneSdkTagMemory.StartReadOperationAsync(TagMemoryAccessConfiguration);
        }

        Task ITagMemoryDataSource.StartWriteOperationAsync()
        {
            // Same wiring as the read start; only the facade call differs.
            _octaneSdkTagMemory.TagOperationResult += OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent += OctaneReaderOnStreamingErrorEvent;
            return _octaneSdkTagMemory.StartWriteOperationAsync(TagMemoryAccessConfiguration);
        }

        private void OctaneTagMemoryOnTagOperationResult(object sender, TagOperationResult tagOperationResult)
        {
            _tagOperationResultEventHandler?.Invoke(this, tagOperationResult);
        }

        Task ITagMemoryDataSource.StopAsync()
        {
            // Stopping the facade halts the reader if it is running and detaches the facade from
            // the reader's events, before these relays are unhooked.
            _octaneSdkTagMemory.Stop();

            _octaneSdkTagMemory.TagOperationResult -= OctaneTagMemoryOnTagOperationResult;
            _octaneReader.StreamingErrorEvent -= OctaneReaderOnStreamingErrorEvent;
            return Task.CompletedTask;
        }

        public string GetCommaSeparatedInventoryConfigurationHeader()
        {
            // Builds the header from the hostname, the settings the inventory facade currently
            // holds and the reader's transmit power list.
            return OctaneConfigurationStringHelpers.GetCommaSeparatedInventoryConfigurationHeader(Hostname, _octaneSdkInventory.InventoryConfig.Content, TxPowersInDbm);
        }

        bool IOctaneSdkRegulatory.IsRunning => _octaneSdkRegulatory.IsRunning;

        /// <summary>
        /// Each interface's IsRunning reports only its own facade's flag, so this one can be false
        /// while an inventory run is active.
        /// </summary>
        bool ITagMemoryDataSource.IsRunning => _octaneSdkTagMemory.IsRunning;

        bool ITagMemoryDataSource.IsUserEnabled
        {
            get
            {
                return _octaneSdkTagMemory.IsUserEnabled;
            }

            set
            {
                // Same change check as the inventory flag; this value decides whether tag memory
                // starts do anything, because the facade returns early when it is false.
                if (_octaneSdkTagMemory.IsUserEnabled.Equals(value))
                {
                    return;
                }

                _octaneSdkTagMemory.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain settable property with no change notification, read by both tag memory start
        /// methods when they run.
        /// </summary>
        public ITagMemoryDataSourceConfiguration TagMemoryAccessConfiguration { get; set; }
    }
}
