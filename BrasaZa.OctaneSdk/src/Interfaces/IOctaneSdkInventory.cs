using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    public interface IOctaneSdkInventory
    {
        bool IsRunning { get; }

        bool IsUserEnabled { get; set; }

        bool IsFrequencyConfigurationCapable { get; }

        IInventoryDataSourceConfiguration InventoryDataSourceConfiguration { get; }

        /// <summary>
        /// Holds the configuration used by the next apply or start. Setting it does not push
        /// anything to the reader until ApplyConfiguration is called.
        /// </summary>
        DataSourceConfig<Settings> InventoryConfig { get; set; }

        /// <summary>
        /// The antenna IDs that are in a valid read configuration
        /// </summary>
        ReadOnlyCollection<ushort> OptimizedAntennaList { get; }

        /// <summary>
        /// API for tag inventory functionality from the Octane SDK.  Keeps track of local inventory and provides
        /// an inventory status log at preset intervals.
        ///
        /// Note:  This event handler creates a timer that is periodically refreshed, per antenna per reader, within the
        /// inventory report interval.  Therefore, it will send inventory statistics reports at a minimum of the configured
        /// interval.
        /// </summary>
        event EventHandler<InventoryTagReport> InventoryReport;

        /// <summary>
        /// Not forwarded by the data source that wraps this component.
        /// </summary>
        event EventHandler<GpiChangedReaderEvent> GpiChanged;

        IDataSource ParentDataSource { get; set; }

        Task ApplyConfiguration();

        /// <summary>
        /// Starts the running state of inventory datasource.  The SDK's internal setting is controlled by <see cref="InventoryConfig"/>,
        /// current private data member internal inventory configuration is in use during operation.
        /// </summary>
        /// <returns></returns>
        Task StartAsync();

        /// <summary>
        /// Stops the running state of inventory datasource.
        /// </summary>
        void Stop();

        /// <summary>
        /// Create a temporarily modified configuration by modifying the TxPower Max setting of the current configuration to the reader's absolute maximum.
        /// Preserves any changes made to the inventory configuration.  Does not apply new configuration.
        /// </summary>
        void CreateTemporaryConfiguration();

        /// <summary>
        /// Restore the datasource's configuration to the prior (non-temporary) configuration.
        /// </summary>
        void RestoreConfiguration();
    }
}
