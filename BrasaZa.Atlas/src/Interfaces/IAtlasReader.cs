/*
 * Contract that AtlasReader implements for one reader. It covers identity properties, the transmit
 * power table, streaming started with a preset and stopped again, regulatory test control, preset
 * and schema requests, and events for tag inventory data and streaming errors.
 */
using Impinj.Atlas;
using BrasaZa.DataSources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ReaderEvent = Impinj.Atlas.ReaderEvent;

namespace BrasaZa.Atlas.Interfaces
{
    public interface IAtlasReader
    {
        string Nickname { get; set; }
        /// <summary>
        /// In AtlasReader, UniqueId stays null until GetStatusAsync has run, and ProductModel stays
        /// null until GetSystemInfoAsync has run.
        /// </summary>
        string UniqueId { get; }
        uint ModelNumber { get; }
        string ProductModel { get; }
        string Hostname { get; }
        string DisplayName { get; }

        /// <summary>
        /// In AtlasReader this list stays null until the inventory schema has been applied to build
        /// it.
        /// </summary>
        List<double> TxPowersInDbm { get; }
        double MinPowerStepDbm { get; }

        Task StartAsync(string presetId);
        Task StopAsync();
        Task StartRegulatoryTestAsync(RegulatoryTestRequest regulatoryTestRequest);
        Task StopRegulatoryTestAsync();

        Task<ObservableCollection<ResourceLink>> GetSupportedReaderProfilesAsync();
        Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync();

        Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId);
        Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest);
        Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync();
        Task<RegulatorySchemaAndStartResponse> GetReaderRegulatorySchemaAsync();

        /// <summary>
        /// In AtlasReader, handlers receive events only between StartAsync and StopAsync, and each
        /// handler is called with the reader itself as sender.
        /// </summary>
        event EventHandler<ReaderEvent> TagInventoryEvent;
        event EventHandler<DataSourceException> StreamingErrorEvent;
        Task UpdateInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest);
        Task DeleteInventoryPresetAsync(string presetId);

        Task<ReaderStatus> GetStatusAsync();
        Task<SystemInfo> GetSystemInfoAsync();
    }
}
