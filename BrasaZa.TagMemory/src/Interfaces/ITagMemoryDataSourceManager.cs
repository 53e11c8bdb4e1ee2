/*
 * Adds to the generic manager the single source currently chosen for operations.
 */
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.TagMemory.Interfaces
{
    public interface ITagMemoryDataSourceManager : IDataSourceManager<ITagMemoryDataSource, TagOperationResult>
    {
        ITagMemoryDataSource EnabledDataSource { get; }
    }
}
