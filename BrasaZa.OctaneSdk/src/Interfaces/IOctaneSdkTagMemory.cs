/*
 * Declares a tag-memory component that runs a read or a write operation using the configuration
 * passed at start, reports each outcome through TagOperationResult, and halts on Stop.
 */
using System;
using System.Threading.Tasks;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Interfaces;

namespace BrasaZa.OctaneSdk.Interfaces
{
    public interface IOctaneSdkTagMemory
    {
        bool IsRunning { get; }

        bool IsUserEnabled { get; set; }

        Task StartReadOperationAsync(ITagMemoryDataSourceConfiguration configuration);

        Task StartWriteOperationAsync(ITagMemoryDataSourceConfiguration configuration);

        void Stop();

        ITagMemoryDataSourceConfiguration TagMemoryDataSourceConfiguration { get; }

        event EventHandler<TagOperationResult> TagOperationResult;
    }
}
