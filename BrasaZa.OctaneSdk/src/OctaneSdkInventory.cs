/*
 * Runs tag inventory on the reader and republishes its tag reports and GPI changes as application
 * events stamped with ParentDataSource. When user-enabled, StartAsync attaches handlers for reader
 * start and stop, tag reports and GPI changes, and then starts the reader. Stop stops the reader
 * and detaches those handlers. IsRunning follows the reader's own started and stopped events.
 * InventoryConfig holds the settings, and CreateTemporaryConfiguration and RestoreConfiguration
 * swap a clone in and back out.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.OctaneSdk.Interfaces;

namespace BrasaZa.OctaneSdk {

    class OctaneSdkInventory : IOctaneSdkInventory
    {
        private readonly IOctaneReader _octaneReader;

        #region Constructors

        public OctaneSdkInventory(IOctaneReader octaneReader) {
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
        }

        #endregion

        #region IOctaneSdkInventory

        /// <summary>
        /// _originalConfig holds the configuration that was in place at the last
        /// CreateTemporaryConfiguration. It is not cleared by a restore, and a second
        /// CreateTemporaryConfiguration call replaces it with the current clone.
        /// </summary>
        private DataSourceConfig<Settings> _originalConfig;
        private DataSourceConfig<Settings> _inventoryConfig;

        #endregion

        #region IDataSource members.

        public IDataSource ParentDataSource { get; set; }

        public Task ApplyConfiguration()
        {
            // InventoryConfig must be set before this call.
            return _octaneReader.ApplyConfiguration(InventoryConfig.Content);
        }

        /// <summary>
        /// Create a new temporary configuration to prevent changes from being applied to
        /// the original.
        /// </summary>
        public void CreateTemporaryConfiguration()
        {
            _originalConfig = InventoryConfig;
            // The assignment goes through the property setter, so InventoryDataSourceConfiguration
            // is rebuilt over the clone's settings and later edits reach the clone.
            InventoryConfig = _originalConfig.Clone();
        }

        /// <summary>
        /// Restore the original configuration (meaning don't use the temporary one).
        /// </summary>
        public void RestoreConfiguration()
        {
            // Without an earlier CreateTemporaryConfiguration call, nothing changes here.
            if (_originalConfig != null)
            {
                InventoryConfig = _originalConfig;
            }
        }

        public bool IsRunning { get; private set; }

        public bool IsUserEnabled { get; set; }

        #endregion

        #region IOctaneSdkInventory members.

        public IInventoryDataSourceConfiguration InventoryDataSourceConfiguration { get; private set; }

        /// <summary>
        /// Gets and sets the settings to be applied by the system when inventory starts.
        /// </summary>
        public DataSourceConfig<Settings> InventoryConfig
        {
            get => _inventoryConfig;
            set
            {
                _inventoryConfig = value;
                // The wrapper is rebuilt on every assignment, so a null value throws here when
                // Content is read.
                InventoryDataSourceConfiguration = new OctaneSdkInventoryDataSourceConfiguration(_inventoryConfig.Content);
            }
        }

        #endregion

        #region Event handlers

        private void OctaneReaderOnReaderStarted(object sender, EventArgs e)
        {
            IsRunning = true;
        }

        private void OctaneReaderOnReaderStopped(object reader, EventArgs e)
        {
            IsRunning = false;
        }

        #endregion

        #region Implementation of IOctaneSdkInventory

        public async Task StartAsync()
        {
            if (!IsUserEnabled)
            {
                return;
            }

            // Each call attaches the handlers again. StartAsync and Stop must therefore be paired,
            // or every report is raised once per extra attach.
            _octaneReader.ReaderStarted += OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped += OctaneReaderOnReaderStopped;

            _octaneReader.TagsReported += InventoryDataSourceOnInventoryReport;
            _octaneReader.GPIChanged += InventoryOctaneReaderGPIChanged;

            // With no auto start, the reader starts directly with these settings. Otherwise the
            // settings are applied first, and the parameterless start runs under them and waits
            // for the configured trigger.
            if (InventoryConfig.Content.AutoStart.Mode == AutoStartMode.None)
            {
                await _octaneReader.StartAsync(InventoryConfig.Content);
            }
            else
            {
                await ApplyConfiguration();
                await _octaneReader.StartAsync();
            }
        }

        public void Stop()
        {
            // Stop does not check IsUserEnabled. IsRunning changes only when the reader raises
            // ReaderStopped.
            _octaneReader.Stop();
            _octaneReader.TagsReported -= InventoryDataSourceOnInventoryReport;
            _octaneReader.ReaderStarted -= OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped -= OctaneReaderOnReaderStopped;
            _octaneReader.GPIChanged -= InventoryOctaneReaderGPIChanged;

        }

        public ReadOnlyCollection<ushort> OptimizedAntennaList => AntennaUtilities.GetOptimizedAntennaList((ReaderModel)_octaneReader.ModelNumber);

        public bool IsFrequencyConfigurationCapable
        {
            get
            {
                // The expression reduces to "not a hopping region, or a model other than these
                // three". For example, model 2001001 in a hopping region returns false, and the
                // same model outside a hopping region returns true.
                var pluggableRegulators = _octaneReader.ModelNumber != 2001009u &&
                                          _octaneReader.ModelNumber != 2001001u &&
                                          _octaneReader.ModelNumber != 2001052u;

                return (_octaneReader.IsHoppingRegion && pluggableRegulators) || !_octaneReader.IsHoppingRegion;
            }
        }

        #endregion

        #region Gpi Pins

        public event EventHandler<GpiChangedReaderEvent> GpiChanged;

        private void InventoryOctaneReaderGPIChanged(object sender, GpiEvent e)
        {
            // The timestamp is the local time at which the event is handled, not a time sent by
            // the reader.
            var reader = new GpiChangedReaderEvent(DateTime.Now, ParentDataSource, e.PortNumber, e.State);
            GpiChanged?.Invoke(this, reader);
        }

        #endregion

        #region Inventory Report

        public event EventHandler<InventoryTagReport> InventoryReport;

        private void InventoryDataSourceOnInventoryReport(object sender, TagReport report)
        {
            // Produces one report per tag in the order the reader sent them. Tx power is looked up
            // in the current InventoryConfig for the tag's antenna port, so the power comes from
            // the configuration assigned at handling time. Phase angle and Doppler frequency
            // become null when the reader marks them absent.
            foreach (var r in from t 
                in report.Tags 
                let firstSeenTime = t.FirstSeenTime.LocalDateTime 
                let epc = new Epc(t.Epc.ToList()) 
                let dataSource = ParentDataSource 
                let peakRssiInDbm = t.PeakRssiInDbm 
                let tid = new Tid(t.Tid.ToList()) 
                let antennaPortNumber = t.AntennaPortNumber 
                let channelInMhz = t.ChannelInMhz 
                let txPowerInDbm = InventoryConfig.Content.Antennas.GetAntenna(t.AntennaPortNumber).TxPowerInDbm 
                let phaseAngleInRadians = t.IsRfPhaseAnglePresent ? t.PhaseAngleInRadians : (double?) null 
                let rfDopplerFrequency = t.IsRfDopplerFrequencyPresent ? t.RfDopplerFrequency : (double?) null 
                select new InventoryTagReport(firstSeenTime, epc, dataSource, peakRssiInDbm, tid, antennaPortNumber, 
                    channelInMhz, txPowerInDbm, 
                    phaseAngleInRadians, 
                    rfDopplerFrequency)) {
                InventoryReport?.Invoke(this, r);
            }
        }

        #endregion
    }
}
