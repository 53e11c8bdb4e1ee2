using System;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction;
using BrasaZa.Direction.Interfaces;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// Interface to wrap around the Impinj Octane SDK for direction tracking use case functionality
    /// </summary>
    public interface IOctaneSdkDirection
    {
        /// <summary>
        /// Reflects the live operation state; IsUserEnabled is the separate user choice and does
        /// not start anything.
        /// </summary>
        bool IsRunning { get; }

        bool IsUserEnabled { get; set; }

        /// <summary>
        /// API for direction tracking functionality from the Octane SDK.  Keeps track of asset position.  Provides
        /// an asset position report via an event handler.
        /// </summary>
        event EventHandler<DirectionTagReport> DirectionReport;

        /// <summary>
        /// Starts direction tracking.
        /// </summary>
        Task StartAsync();

        void Stop();

        /// <summary>
        /// Set by the owning data source so reports can name their source; it must be assigned
        /// before starting.
        /// </summary>
        IDataSource ParentDataSource { get; set; }

        DataSourceConfig<Settings> DirectionConfig { get; set; }

        Task ApplyConfiguration();
    }
}
