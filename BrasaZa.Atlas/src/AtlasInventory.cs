/*
 * Runs inventory on a reader for one preset and turns the reader's tag events into inventory tag
 * reports. Starting refreshes the preset from the reader, subscribes to tag events and starts the
 * reader with PresetId; stopping reverses that. CreateTemporaryConfiguration saves the current
 * preset under a fixed temporary id and switches to it. While that copy is in use, StartAsync
 * uploads it before starting. RestoreConfiguration deletes the copy and returns to the remembered
 * preset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Impinj.Atlas;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory.Interfaces;
using ReaderEvent = Impinj.Atlas.ReaderEvent;

namespace BrasaZa.Atlas
{
    public class AtlasInventory : IAtlasInventory
    {
        private readonly IAtlasReader _atlasReader;
        private InventoryRequest _inventoryRequest;
        private const string TempConfigPresetId = "it2-temp-config";
        /// <summary>
        /// Non-null only between CreateTemporaryConfiguration and RestoreConfiguration; StartAsync
        /// uses it to tell whether a temporary copy is in use.
        /// </summary>
        private string _originalPresetId;
        private readonly InventorySchemaAndPresetsResponse _inventorySchema;

        public AtlasInventory(IAtlasReader atlasReader, InventorySchemaAndPresetsResponse inventorySchema)
        {
            _atlasReader = atlasReader ?? throw new ArgumentNullException(nameof(atlasReader));
            _inventorySchema = inventorySchema;
        }

        public IDataSource ParentDataSource { get; set; }
        public string PresetId { get; set; }
        public bool IsRunning { get; private set; }
        public bool IsUserEnabled { get; set; }

        public async Task StartAsync()
        {
            // A disabled inventory returns without starting, leaving IsRunning false and no tag
            // handler attached.
            if (!IsUserEnabled)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_originalPresetId))
            {
                // Pushes the edited temporary request back to the reader under its own id, so the
                // reader runs the edits rather than the copy saved at creation.
                var updateConfig = (AtlasInventoryDataSourceConfiguration)InventoryConfiguration;
                await UpdateInventoryPresetAsync(updateConfig.InventoryRequest.Id, updateConfig.InventoryRequest);
            }
            // Refetched on each start so the antenna power lookup in the tag handler matches what
            // the reader was started with.
            _inventoryRequest = await GetReaderInventoryPresetAsync(PresetId);

            // Attached before starting so early tag events are not missed. If starting fails, the
            // handler is detached and the exception rethrown, leaving IsRunning false.
            _atlasReader.TagInventoryEvent += AtlasReaderOnTagInventoryEvent;
            try
            {
                await _atlasReader.StartAsync(PresetId);
            }
            catch
            {
                _atlasReader.TagInventoryEvent -= AtlasReaderOnTagInventoryEvent;
                throw;
            }
            IsRunning = true;
        }

        public async Task StopAsync()
        {
            await _atlasReader.StopAsync();
            _atlasReader.TagInventoryEvent -= AtlasReaderOnTagInventoryEvent;

            IsRunning = false;
        }

        public event EventHandler<BrasaZa.Inventory.InventoryTagReport> InventoryReport;

        private void AtlasReaderOnTagInventoryEvent(object sender, ReaderEvent readerEvent)
        {
            var tagInventoryEvent = readerEvent.TagInventoryEvent;

            // The EPC arrives as base64url text and is decoded to raw bytes. A missing peak RSSI
            // becomes 0.0 and a missing frequency 0; for example, a Frequency of 915250 gives a
            // channel of 915.25.
            var epc = System.Buffers.Text.Base64Url.DecodeFromChars(tagInventoryEvent.Epc);
            var peakRssiInDbm = tagInventoryEvent.PeakRssiCdbm?.ToDbm() ?? 0.0;
            var channelMhz = (tagInventoryEvent.Frequency ?? 0) / 1000.0;
            // Each reported antenna port must have an antenna config in the request loaded at
            // start, because First throws otherwise.
            var transmitPowerInDbm = _inventoryRequest.AntennaConfigs.First(a => a.AntennaPort == tagInventoryEvent.AntennaPort).TransmitPowerCdbm.ToDbm();

            var inventoryTagReport = new BrasaZa.Inventory.InventoryTagReport(readerEvent.Timestamp,
                new Infrastructure.Epc(epc), this.ParentDataSource, peakRssiInDbm, null, tagInventoryEvent.AntennaPort,
                channelMhz, transmitPowerInDbm);
            InventoryReport?.Invoke(this, inventoryTagReport);
        }

        public async Task CreateTemporaryConfiguration()
        {
            _originalPresetId = PresetId;

            var config = await GetReaderInventoryPresetAsync(PresetId);
            config.Id = TempConfigPresetId;
            await SaveInventoryPresetAsync(config);

            PresetId = config.Id;

            // The configuration wraps the same request object that was saved, so edits made
            // through it change the request StartAsync later uploads.
            InventoryConfiguration = new AtlasInventoryDataSourceConfiguration(config, _inventorySchema);
        }

        public async Task RestoreConfiguration()
        {
            await DeleteInventoryPresetAsync(TempConfigPresetId);

            // Expects a prior CreateTemporaryConfiguration; otherwise PresetId becomes null.
            // Clearing _originalPresetId stops StartAsync from uploading.
            PresetId = _originalPresetId;
            _originalPresetId = null;
            await LoadInventoryConfiguration();
        }

        /// <summary>
        /// Builds the configuration of the current preset, its GPI settings from the reader's
        /// inventory schema.
        /// </summary>
        public async Task LoadInventoryConfiguration()
        {
            InventoryConfiguration = new AtlasInventoryDataSourceConfiguration(await GetReaderInventoryPresetAsync(PresetId), _inventorySchema);
        }

        public IInventoryDataSourceConfiguration InventoryConfiguration { get; set; }

        public async Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync()
        {
            var presetList = await _atlasReader.GetReaderInventoryPresetListAsync();

            // Requires a preset with id "default". For example, [a, default, b] is reordered in
            // place to [default, a, b].
            var defaultPreset = presetList.First(p => p.Id == "default");
            presetList.Move(
                presetList.IndexOf(defaultPreset),
                0);

            return presetList;
        }

        public Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId)
        {
            return _atlasReader.GetReaderInventoryPresetAsync(presetId);
        }

        public Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest)
        {
            return _atlasReader.SaveInventoryPresetAsync(inventoryRequest);
        }

        public Task UpdateInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest)
        {
            return _atlasReader.UpdateInventoryPresetAsync(presetId, updatedInventoryRequest);
        }

        public Task DeleteInventoryPresetAsync(string presetId)
        {
            return _atlasReader.DeleteInventoryPresetAsync(presetId);
        }

        public async Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync()
        {
            return await _atlasReader.GetReaderInventorySchemaAsync();
        }
    }
}
