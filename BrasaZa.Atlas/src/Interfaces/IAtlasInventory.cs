/*
 * Describes an inventory run on a reader. It has start and stop, a user enable flag, a parent data
 * source, the preset id and its configuration, preset create, read, update and delete calls,
 * schema retrieval, and an event that carries tag reports.
 */
using System.Threading.Tasks;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory.Interfaces;
using Impinj.Atlas;
using System.Collections.ObjectModel;
using BrasaZa.Inventory;

namespace BrasaZa.Atlas.Interfaces
{
    public interface IAtlasInventory
    {
        bool IsRunning { get; }
        bool IsUserEnabled { get; set; }
        IDataSource ParentDataSource { get; set; }
        string PresetId { get; set; }
        IInventoryDataSourceConfiguration InventoryConfiguration { get; set; }

        Task StartAsync();
        Task StopAsync();

        Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync();
        /// <summary>
        /// Carries InventoryTagReport values, unlike IAtlasReader, whose event carries the raw
        /// ReaderEvent.
        /// </summary>
        event System.EventHandler<InventoryTagReport> InventoryReport;
        Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync();
        Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId);
        Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest);
        Task UpdateInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest);
        Task DeleteInventoryPresetAsync(string presetId);
        Task CreateTemporaryConfiguration();
        Task RestoreConfiguration();
        Task LoadInventoryConfiguration();
    }
}
