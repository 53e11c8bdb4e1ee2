/*
 * Runs location on the reader and republishes its location and diagnostic reports stamped with
 * ParentDataSource. It works like inventory: StartAsync attaches handlers and then either starts
 * the reader with the settings or applies them and starts without them. IsRunning follows the
 * reader's start and stop events. LocationConfig is a plain property, so swapping in a temporary
 * clone and restoring the original rebuilds nothing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Location;
using BrasaZa.OctaneSdk.Interfaces;

namespace BrasaZa.OctaneSdk {
    internal class OctaneSdkLocation : IOctaneSdkLocation   {
        private readonly IOctaneReader _octaneReader;

        /// <summary>
        /// Holds the configuration that was in place at the last CreateTemporaryConfiguration. It
        /// is not cleared by RestoreConfiguration.
        /// </summary>
        private DataSourceConfig<Settings> _originalConfig;

        public OctaneSdkLocation(IOctaneReader octaneReader) {
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
        }


        #region IDataSource members.

        public IDataSource ParentDataSource { get; set; }

        public Task ApplyConfiguration()
        {
            // LocationConfig must be set before this call, because its Content is read without a
            // check.
            return _octaneReader.ApplyConfiguration(LocationConfig.Content);
        }

        /// <summary>
        /// Create a new temporary configuration to prevent changes from being applied to
        /// the original.
        /// </summary>
        public void CreateTemporaryConfiguration()
        {
            _originalConfig = LocationConfig;
            // Edits after this point go through whatever Clone returned, and RestoreConfiguration
            // puts back the saved configuration.
            LocationConfig = _originalConfig.Clone();
        }

        /// <summary>
        /// Restore the original configuration (meaning don't use the temporary one).
        /// </summary>
        public void RestoreConfiguration()
        {
            // Without an earlier CreateTemporaryConfiguration call, nothing changes here.
            if (_originalConfig != null)
            {
                LocationConfig = _originalConfig;
            }
        }

        public bool IsRunning { get; private set; }

        public bool IsUserEnabled { get; set; }

        #endregion

        #region IOctaneSdkLocation

        /// <summary>
        /// The configurable settings of the reader.
        /// </summary>
        public DataSourceConfig<Settings> LocationConfig { get; set; }

        #endregion

        #region Implementation of IOctaneSdkLocation

        public async Task StartAsync()
        {
            if (!IsUserEnabled)
            {
                return;
            }

            // Each call attaches all four handlers again. Each StartAsync must be matched by Stop,
            // or reports arrive once per extra attach.
            _octaneReader.LocationReported += OctaneReaderOnLocationReported;
            _octaneReader.DiagnosticsReported += OctaneReaderOnDiagnosticsReported;

            _octaneReader.ReaderStarted += OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped += OctaneReaderOnReaderStopped;


            // A mode of None starts the reader directly with the settings. Any trigger mode
            // applies the settings first and leaves the actual start to the reader's trigger.
            if (LocationConfig.Content.AutoStart.Mode == AutoStartMode.None)
            {
                await _octaneReader.StartAsync(LocationConfig.Content);
            }
            else
            {
                await this.ApplyConfiguration();
                await _octaneReader.StartAsync();
            }
        }

        private void OctaneReaderOnReaderStarted(object sender, EventArgs e)
        {
            IsRunning = true;
        }

        private void OctaneReaderOnReaderStopped(object reader, EventArgs e)
        {
            IsRunning = false;
        }

        private void OctaneReaderOnLocationReported(object sender, LocationReport report)
        {
            var epc = new Epc(report.Epc.ToList());
            // The timestamp is taken as local time, and the confidence read count and data are
            // passed on as the reader supplied them. The report type is cast by numeric value, so
            // both enums must keep matching member values.
            var locationTagReport = new LocationTagReport(report.Timestamp.LocalDateTime, epc, this.ParentDataSource, report.LocationXCm, report.LocationYCm, report.ConfidenceFactors.ReadCount, report.ConfidenceFactors.Data, (BrasaZa.Location.LocationReportType)report.ReportType);
            this.LocationReport?.Invoke(this, locationTagReport);
        }

        private void OctaneReaderOnDiagnosticsReported(object sender, DiagnosticReport report)
        {
            // The reader's metrics are passed to the diagnostics report without change.
            var locationDiagnosticsReport = new LocationDiagnosticsReport(report.Metrics);
            this.DiagnosticsReport?.Invoke(this, locationDiagnosticsReport);
        }

        public void Stop()
        {
            // As in inventory, the reader is stopped even when it no longer runs (it ended the run
            // itself, or its start trigger never fired), so the handlers attached at start go too.
            _octaneReader.Stop();

            _octaneReader.LocationReported -= OctaneReaderOnLocationReported;
            _octaneReader.DiagnosticsReported -= OctaneReaderOnDiagnosticsReported;

            _octaneReader.ReaderStarted -= OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped -= OctaneReaderOnReaderStopped;
        }

        #region Event handlers

        /// <summary>
        /// Both events are raised synchronously from the reader handlers, with this object as
        /// sender.
        /// </summary>
        public event EventHandler<LocationTagReport> LocationReport;
        public event EventHandler<LocationDiagnosticsReport> DiagnosticsReport;

        #endregion
        #endregion
    }
}
