/*
 * Contract for a startable, stoppable location source that reports tag positions, diagnostics and
 * streaming failures through events and raises property changes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;

namespace BrasaZa.Location.Interfaces
{
    public interface ILocationDataSource : IDataSource, INotifyPropertyChanged
    {
        bool IsRunning { get; }
        bool IsUserEnabled { get; set; }
        uint AntennaCount { get; }

        Task StartAsync();
        Task StopAsync();
        string GetCommaSeparatedLocationConfigurationHeader();

        event EventHandler<LocationTagReport> LocationReport;
        event EventHandler<LocationDiagnosticsReport> LocationDiagnosticsReport;
        /// <summary>
        /// The manager answers this event by publishing the exception and stopping every source it
        /// started.
        /// </summary>
        event EventHandler<DataSourceException> StreamingError;
    }
}
