/*
 * Applies temporary configuration changes across the enabled inventory data sources.
 * PrepareTemporaryConfigurations stores the enabled sources and has each create a temporary
 * configuration. UpdateTemporaryConfigurations then applies a caller's action to each source's
 * configuration. RemoveTemporaryConfiguration restores every source and forgets the stored
 * sources. Calling Update or Remove before Prepare, or again after Remove, throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;

namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    public class DataSourceRunScenarioConfigurator : IDataSourceRunScenarioConfigurator
    {
        private readonly IInventoryDataSourceManager _inventoryDataSourceManager;
        private List<IInventoryDataSource> _dataSources;

        public DataSourceRunScenarioConfigurator(IInventoryDataSourceManager inventoryDataSourceManager)
        {
            _inventoryDataSourceManager = inventoryDataSourceManager;
        }

        public async Task PrepareTemporaryConfigurations()
        {
            // Update and Remove act on the sources stored here.
            _dataSources = _inventoryDataSourceManager.EnabledDataSources;
            foreach (var dataSource in _dataSources)
            {
                // Sources are prepared one at a time; if one fails, the exception ends the loop
                // and the remaining sources are not prepared.
                await dataSource.CreateTemporaryConfiguration();
            }
        }

        public void UpdateTemporaryConfigurations(Action<IInventoryDataSourceConfiguration> exp)
        {
            if (_dataSources == null)
                throw new InvalidOperationException();
            foreach (var dataSource in _dataSources)
            {
                exp(dataSource.InventoryConfiguration);
            }
        }

        public async Task RemoveTemporaryConfiguration()
        {
            if (_dataSources == null)
                throw new InvalidOperationException();
            foreach (var dataSource in _dataSources)
            {
                await dataSource.RestoreConfiguration();
            }

            // Clearing the field makes a second Remove, or an Update after it, throw.
            _dataSources = null;
        }
    }
}
