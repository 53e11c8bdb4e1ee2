/*
 * Contract for a tag-memory data source: a user-enabled flag with change notification, a
 * configuration saying what to read or write, start and stop calls, and events for operation
 * results and streaming errors.
 */
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BrasaZa.TagMemory.Interfaces
{
    public interface ITagMemoryDataSource : IDataSource, INotifyPropertyChanged
    {
        bool IsRunning { get; }
        bool IsUserEnabled { get; set; }

        Task StartReadOperationAsync();
        Task StartWriteOperationAsync();
        Task StopAsync();

        ITagMemoryDataSourceConfiguration TagMemoryAccessConfiguration { get; set; }

        event EventHandler<TagOperationResult> TagOperationResult;
        event EventHandler<DataSourceException> StreamingError;
    }
}
