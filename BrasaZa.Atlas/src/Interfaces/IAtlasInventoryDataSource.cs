/*
 * Joins the generic inventory data source contract with the Atlas product model. It adds calls
 * that list, read, save, update and delete presets stored on the reader, and it fetches the
 * inventory schema.
 */
using BrasaZa.Inventory.Interfaces;
using Impinj.Atlas;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BrasaZa.Atlas.Interfaces
{
    public interface IAtlasInventoryDataSource : IInventoryDataSource, IAtlasDataSource
    {
        string PresetId { get; set; }

        #region Preset management
        /// <summary>
        /// These calls take the same arguments as the matching IAtlasReader members, which
        /// AtlasReader passes on to the reader's REST client.
        /// </summary>
        Task<ObservableCollection<ResourceDescription>> GetReaderInventoryPresetListAsync();
        Task<InventoryRequest> GetReaderInventoryPresetAsync(string presetId);
        Task SaveInventoryPresetAsync(InventoryRequest inventoryRequest);
        Task UpdateInventoryPresetAsync(string presetId, InventoryRequest updatedInventoryRequest);
        Task DeleteInventoryPresetAsync(string presetId);

        #endregion

        Task<InventorySchemaAndPresetsResponse> GetReaderInventorySchemaAsync();

        /// <summary>
        /// Builds the inventory configuration of the current preset again, e.g. after it was saved.
        /// </summary>
        Task LoadInventoryConfiguration();
    }
}
