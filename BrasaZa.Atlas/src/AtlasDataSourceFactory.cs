/*
 * Builds a connected data source for a reader host, or a placeholder for one that can't be
 * reached, and keeps the stored settings for that reader in step. For a reachable host it queries
 * status, system info and the inventory schema, and derives the transmit power table from the
 * schema. It then wires inventory and regulatory objects into a data source, applies the stored
 * enablement and last preset, loads that preset's configuration, and saves the settings under the
 * reader's unique id.
 */
using System;
using System.Threading.Tasks;
using Impinj.Atlas;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory.Interfaces;

namespace BrasaZa.Atlas
{
    public class AtlasDataSourceFactory : IDataSourceFactory
    {
        private readonly IDataSourceSettingsManager _atlasConfigurationManager;

        public AtlasDataSourceFactory(IDataSourceSettingsManager atlasConfigurationManager)
        {
            _atlasConfigurationManager = atlasConfigurationManager ?? throw new ArgumentNullException(nameof(atlasConfigurationManager));
        }

        public async Task<IDataSource> InitializeDataSource(string hostname, string nickname = "", bool useTLS = false)
        {
            var atlasReader = new AtlasReader(hostname, nickname);

            await atlasReader.GetStatusAsync();
            await atlasReader.GetSystemInfoAsync();
            // The schema is fetched once and shared: it fills the reader's power table and later
            // drives GPI parsing in each loaded configuration.
            InventorySchemaAndPresetsResponse schemaResponse = await atlasReader.GetReaderInventorySchemaAsync();
            atlasReader.UpdateTxPowerTable(schemaResponse);

            var atlasInventory = new AtlasInventory(atlasReader, schemaResponse);
            IDataSource atlasDataSource = new AtlasDataSource(atlasReader, atlasInventory, new AtlasRegulatory(atlasReader));
            DataSourceSettings settings = await _atlasConfigurationManager.LoadSettings(atlasReader.UniqueId);
            if (atlasDataSource is IAtlasInventoryDataSource it2Source)
            {
                // Stored settings with no "Inventory" entry get a new default one.
                ShowcaseSourceSettings inventorySettings = settings.ShowcaseSourceSettings["Inventory"];
                ((IInventoryDataSource)it2Source).IsUserEnabled = inventorySettings.IsUserEnabled;
                // An empty profile or "Default" is mapped to the lowercase "default" preset id.
                // For example, a stored "Default" becomes "default" and is written back by the
                // save below; any other name is kept as is.
                if (string.IsNullOrEmpty(inventorySettings.LastSelectedProfile) || inventorySettings.LastSelectedProfile == "Default")
                {
                    inventorySettings.LastSelectedProfile = "default";
                }

                // PresetId must be set before LoadInventoryConfiguration, which reads the preset
                // named by it.
                it2Source.PresetId = inventorySettings.LastSelectedProfile;
                await atlasInventory.LoadInventoryConfiguration();
            }

            settings.DataSourceKind = DataSourceKind;
            settings.Hostname = hostname;
            settings.Nickname = nickname;
            settings.UniqueId = atlasReader.UniqueId;
            settings.UseTLS = useTLS;
            // Settings are saved whether or not they changed.
            await _atlasConfigurationManager.SaveSettings(atlasReader.UniqueId, settings);

            return atlasDataSource;
        }

        public async Task<IDataSource> InitializeUnreachableDataSource(string hostname, string nickname = "", string uniqueId = "")
        {
            IDataSource dataSource = new UnreachableDataSource(hostname, nickname, uniqueId);

            // Settings are loaded by the given id but saved under the placeholder's UniqueId; only
            // host and nickname are updated.
            DataSourceSettings settings = await _atlasConfigurationManager.LoadSettings(uniqueId);
            settings.Hostname = dataSource.Hostname;
            settings.Nickname = dataSource.Nickname;
            await _atlasConfigurationManager.SaveSettings(dataSource.UniqueId, settings);

            return dataSource;
        }

        public string DataSourceKind => Atlas.Properties.Resources.AtlasFriendlyName;
    }
}
