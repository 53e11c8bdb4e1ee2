/*
 * These interfaces set the contract for an inventory reader: start and stop, events for tag
 * reports, reader events and streaming errors, and configuration access. The generic variant adds
 * a typed configuration and a method that applies it.
 */
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Utilities;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using System;
using BrasaZa.DataSources;

namespace BrasaZa.Inventory.Interfaces
{
    public interface IInventoryDataSource : IDataSource
    {
        bool IsRunning { get; }
        bool IsUserEnabled { get; set; }
        uint AntennaCount { get; }
        double MinPowerStepDbm { get;}

        Task StartAsync();
        Task StopAsync();

        string GetCommaSeparatedInventoryConfigurationHeader();
        IInventoryDataSourceConfiguration InventoryConfiguration { get; }
        event EventHandler<InventoryTagReport> InventoryReport;
        event EventHandler<InventoryReaderEvent> InventoryReaderEvent;
        event EventHandler<DataSourceException> StreamingError;
        Task CreateTemporaryConfiguration();
        Task RestoreConfiguration();
    }

    public interface IInventoryDataSourceConfiguration
    {
        /// <summary>
        /// TxPower is write-only here, so callers can set the transmit power through this interface
        /// but cannot read it back.
        /// </summary>
        Double TxPower { set; }

        IGpiConfiguration GpiConfiguration { get; }
    }

    /// <summary>
    /// Configuration is typed by T, and ApplyCurrentConfiguration is the separate call that applies
    /// it.
    /// </summary>
    public interface IInventoryDataSource<T> : IInventoryDataSource
    {
        DataSourceConfig<T> Configuration { get; set; }
        Task ApplyCurrentConfiguration();
    }
}
