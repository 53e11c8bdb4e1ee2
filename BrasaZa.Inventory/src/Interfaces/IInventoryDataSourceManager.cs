/*
 * Specialises the generic manager contract to inventory sources and InventoryTagReport.
 */
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Inventory.Interfaces
{
    public interface IInventoryDataSourceManager : IDataSourceManager<IInventoryDataSource, InventoryTagReport>
    {
    }
}
