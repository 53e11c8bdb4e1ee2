/*
 * Contract for a direction reader source: a user enable flag, sector names, start and stop, and
 * events for direction reports and streaming errors.
 */
using System;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Direction.Interfaces
{
    public interface IDirectionDataSource : IDataSource
    {
        bool IsRunning { get; }
        bool IsUserEnabled { get; set; }
        IDirectionSectorNames SectorNames { get; set; }
        Task StartAsync();
        Task StopAsync();
        event EventHandler<DirectionTagReport> DirectionReport;
        event EventHandler<DataSourceException> StreamingError;
        /// <summary>
        /// The manager prefixes this text with "// " to build its configuration header.
        /// </summary>
        string GetCommaSeparatedDirectionConfigurationHeader();
    }
}
