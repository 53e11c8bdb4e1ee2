/*
 * Wraps one reader's inventory and regulatory objects behind a single bindable data source. The
 * constructor registers itself as the inventory's parent. Identity and capability properties read
 * through to the reader, while preset, enablement and run state go to the inventory. Starting
 * subscribes to the inventory's tag reports and the reader's streaming errors and re-raises both
 * with this object as sender. Stopping waits for the inventory to stop before dropping those
 * subscriptions. Preset, configuration and regulatory calls are forwarded unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Impinj.Atlas;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.Atlas.Regulatory.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using Prism.Mvvm;

namespace BrasaZa.Atlas
{
    public class AtlasDataSource : BindableBase, IAtlasInventoryDataSource, IAtlasRegulatoryDataSource
    {
        private readonly IAtlasReader _atlasReader;
        private readonly IAtlasInventory _atlasInventory;
        private readonly IAtlasRegulatory _atlasRegulatory;

        private EventHandler<InventoryReaderEvent> _readerEventHandler;
        private EventHandler<InventoryTagReport> _inventoryReportEventHandler;
        private EventHandler<DataSourceException> _streamingErrorEventHandler;
        /// <summary>
        /// Guards the add and remove accessors of the tag report and streaming error events, so
        /// concurrent subscribe and unsubscribe calls can't lose a delegate from the combined
        /// handler.
        /// </summary>
        private readonly object _eventWireLock = new object();

        public AtlasDataSource(IAtlasReader atlasReader,
            IAtlasInventory atlasInventory, IAtlasRegulatory atlasRegulatory)
        {

            _atlasReader = atlasReader ?? throw new ArgumentNullException(nameof(atlasReader));
            _atlasInventory = atlasInventory ?? throw new ArgumentNullException(nameof(atlasInventory));
            _atlasRegulatory = atlasRegulatory ?? throw new ArgumentNullException(nameof(atlasRegulatory));

            // Makes tag reports built by the inventory carry this data source, not the inventory,
            // as their origin.
            _atlasInventory.ParentDataSource = this;
        }

        #region DataSource properties
        public string Hostname => _atlasReader.Hostname;

        public string Nickname
        {
            get => _atlasReader.Nickname;
            set
            {
                // Skips the write and the change notification when the name is unchanged. If the
                // reader's current nickname is null, the comparison yields false, so any value,
                // even null, is written and announced.
                if (_atlasReader.Nickname?.Equals(value) ?? false) return;
                _atlasReader.Nickname = value;
                RaisePropertyChanged();
            }
        }

        string IAtlasInventoryDataSource.PresetId
        {
            get => _atlasInventory.PresetId;
            set
            {
                // Same rule as Nickname: an equal preset id is ignored, and a null current id
                // always leads to a write and a notification.
                if (_atlasInventory.PresetId?.Equals(value) ?? false) return;
                _atlasInventory.PresetId = value;
                RaisePropertyChanged();
            }
        }

        bool IInventoryDataSource.IsUserEnabled
        {
            get => _atlasInventory.IsUserEnabled;
            set
            {
                // Only a real change of the flag reaches the inventory and raises PropertyChanged.
                if (_atlasInventory.IsUserEnabled.Equals(value)) return;
                _atlasInventory.IsUserEnabled = value;
                RaisePropertyChanged();
            }
        }
        #endregion



        #region IAtlasInventoryDataSource properties
        public string DataSourceKind => Atlas.Properties.Resources.AtlasFriendlyName;

        public string UniqueId => _atlasReader.UniqueId;

        public uint ModelNumber => _atlasReader.ModelNumber;

        public string ProductModel => _atlasReader.ProductModel;

        public List<double> TxPowersInDbm => _atlasReader.TxPowersInDbm;

        public double MinPowerStepDbm => _atlasReader.MinPowerStepDbm;

        /// <summary>
        /// Fixed values here: the region is always Unknown, the layout zero-dimensional and the antenna count
        /// four, whatever the reader reports.
        /// </summary>
        public SkuRegion SkuRegion => SkuRegion.Unknown;

        public ReaderDimensionType ReaderDimensionType => ReaderDimensionType.ZeroDimension;
        public bool IsRunning => _atlasInventory.IsRunning;
        public string DisplayName => _atlasReader.DisplayName;
        public uint AntennaCount => 4U;
        #endregion

        #region Inventory DataSource
        /// <summary>
        /// The handlers are attached before the inventory starts, so reports issued as soon as the
        /// reader runs are forwarded. The returned task is the inventory's own, so start failures
        /// reach the caller.
        /// </summary>
        Task IInventoryDataSource.StartAsync()
        {
            _atlasInventory.InventoryReport += AtlasInventoryOnInventoryReport;
            // Streaming errors are subscribed on every start and unsubscribed on stop, like the tag
            // report handler.
            _atlasReader.StreamingErrorEvent += AtlasReaderOnStreamingErrorEvent;
            return _atlasInventory.StartAsync();
        }

        /// <summary>
        /// Unsubscribes only after the inventory has stopped, so reports raised while stopping are
        /// still forwarded.
        /// </summary>
        async Task IInventoryDataSource.StopAsync()
        {
            await _atlasInventory.StopAsync();
            _atlasInventory.InventoryReport -= AtlasInventoryOnInventoryReport;
            _atlasReader.StreamingErrorEvent -= AtlasReaderOnStreamingErrorEvent;
        }

        private void OctaneInventoryOnGpiChanged(object sender, InventoryReaderEvent readerEvent)
        {
            _readerEventHandler?.Invoke(this, readerEvent);
        }

        event EventHandler<InventoryReaderEvent> IInventoryDataSource.InventoryReaderEvent
        {
            add => _readerEventHandler += value;
            remove => _readerEventHandler -= value;
        }

        /// <summary>
        /// Re-raises the inventory's report with this object as sender. With no subscriber the
        /// report is dropped.
        /// </summary>
        private void AtlasInventoryOnInventoryReport(object sender, InventoryTagReport inventoryTagReport)
        {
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
        /// Re-raises the reader's streaming error with this object as sender, so listeners see the
        /// data source rather than the reader.
        /// </summary>
        private void AtlasReaderOnStreamingErrorEvent(object sender, DataSourceException dataSourceException)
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
        /// Returns whatever object the inventory currently holds. CreateTemporaryConfiguration,
        /// RestoreConfiguration and LoadInventoryConfiguration replace it, so callers should read
        /// it again after those.
        /// </summary>
        public IInventoryDataSourceConfiguration InventoryConfiguration => _atlasInventory.InventoryConfiguration;
        #endregion
        #region Regulatory DataSource
        /// <summary>
        /// These explicit implementations forward each regulatory capability unchanged, so they are
        /// reachable only through an IAtlasRegulatory reference.
        /// </summary>
        List<int> IAtlasRegulatory.AntennaPorts => _atlasRegulatory.AntennaPorts;
        List<int> IAtlasRegulatory.ChannelFrequenciesKHz => _atlasRegulatory.ChannelFrequenciesKHz;
        List<int> IAtlasRegulatory.TransmitPowersCdBm => _atlasRegulatory.TransmitPowersCdBm;
        int IAtlasRegulatory.MinFpgaMode => _atlasRegulatory.MinFpgaMode;
        int IAtlasRegulatory.MaxFpgaMode => _atlasRegulatory.MaxFpgaMode;
        List<RegulatoryTestType> IAtlasRegulatory.TestTypes => _atlasRegulatory.TestTypes;
        bool IAtlasRegulatory.IsRegulatoryTestSupported => _atlasRegulatory.IsRegulatoryTestSupported;
        /// <summary>
        /// Regulatory run state is separate from the public IsRunning, which reports inventory.
        /// </summary>
        bool IAtlasRegulatory.IsRunning => _atlasRegulatory.IsRunning;

        #endregion

        // Temporary configuration preset management
        public async Task CreateTemporaryConfiguration()
        {
            // The inventory copies the current preset to a temporary preset on the reader and
            // switches to it. Pair this call with RestoreConfiguration.
            await _atlasInventory.CreateTemporaryConfiguration();
        }

        public async Task RestoreConfiguration()
        {
            await _atlasInventory.RestoreConfiguration();
        }

        /// <summary>
        /// Reloads the configuration for the current PresetId. The factory calls this after setting
        /// the preset.
        /// </summary>
        public Task LoadInventoryConfiguration()
        {
            return _atlasInventory.LoadInventoryConfiguration();
        }

        // Forwarded things over from inventory.
        public Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync()
        {
            // The inventory moves the preset with id "default" to the front of the list.
            return _atlasInventory.GetReaderInventoryPresetListAsync();
        }

        public Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId)
        {
            return _atlasInventory.GetReaderInventoryPresetAsync(presetId);
        }

        public Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest)
        {
            return _atlasInventory.SaveInventoryPresetAsync(inventoryRequest);
        }

        public Task UpdateInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest)
        {
            return _atlasInventory.UpdateInventoryPresetAsync(presetId, updatedInventoryRequest);
        }

        public Task DeleteInventoryPresetAsync(string presetId)
        {
            return _atlasInventory.DeleteInventoryPresetAsync(presetId);
        }

        public Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync()
        {
            return _atlasInventory.GetReaderInventorySchemaAsync();
        }

        public async Task GetRegulatoryCapabilities()
        {
            await _atlasRegulatory.GetRegulatoryCapabilities();
        }

        async Task IAtlasRegulatory.Start(RegulatoryTestRequest regulatoryTestRequest)
        {
            await _atlasRegulatory.Start(regulatoryTestRequest);
        }

        void IAtlasRegulatory.Stop()
        {
            _atlasRegulatory.Stop();
        }

        public string GetCommaSeparatedInventoryConfigurationHeader()
        {
            return "TODO: Atlas Inventory Comma Separated Configuration Header";
        }
    }
}
