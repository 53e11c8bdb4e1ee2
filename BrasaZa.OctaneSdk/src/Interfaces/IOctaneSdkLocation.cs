/*
 * Declares a locationing component that a parent data source owns: it holds a LocationConfig to
 * apply, starts and stops, and raises location and diagnostics reports.
 */
using System;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Location;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    public interface IOctaneSdkLocation
    {
        bool IsRunning { get; }

        bool IsUserEnabled { get; set; }

        IDataSource ParentDataSource { get; set; }

        DataSourceConfig<Settings> LocationConfig { get; set; }

        Task StartAsync();

        void Stop();

        event EventHandler<LocationTagReport> LocationReport;

        event EventHandler<LocationDiagnosticsReport> DiagnosticsReport;

        Task ApplyConfiguration();
    }
}
