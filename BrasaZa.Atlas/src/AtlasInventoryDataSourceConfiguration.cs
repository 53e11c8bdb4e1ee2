/*
 * Wraps an inventory request as an inventory configuration, adding GPI settings only when a schema
 * is supplied; without a schema GpiConfiguration stays null.
 */
using Impinj.Atlas;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory.Interfaces;

namespace BrasaZa.Atlas
{
    public class AtlasInventoryDataSourceConfiguration : IInventoryDataSourceConfiguration
    {
        public AtlasInventoryDataSourceConfiguration(InventoryRequest inventoryRequest, InventorySchemaAndPresetsResponse inventorySchema = null)
        {
            InventoryRequest = inventoryRequest;

            if (inventorySchema != null)
            {
                GpiConfiguration = new AtlasGpiConfiguration(inventoryRequest, inventorySchema);
            }
        }

        public double TxPower
        {
            set
            {
                // Write-only: sets every antenna config in the held request to the same power,
                // converted with ToCdbm. An empty list changes nothing.
                foreach (var antennaConfig in InventoryRequest.AntennaConfigs)
                {
                    antennaConfig.TransmitPowerCdbm = value.ToCdbm();
                }
            }
        }

        public IGpiConfiguration GpiConfiguration { get; }

        public InventoryRequest InventoryRequest { get; }
    }
}
