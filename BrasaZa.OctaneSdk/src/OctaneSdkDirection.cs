/*
 * Turns the reader's direction reports into application direction tag reports. When the user has
 * enabled this source, StartAsync subscribes to the reader's DirectionReported event and then
 * starts the reader with the DirectionConfig settings. Stop stops the reader and unsubscribes.
 * Each report is converted in the handler, stamped with ParentDataSource, and raised on
 * DirectionReport. Only these two methods set IsRunning; reader events do not.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;
using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction;
using BrasaZa.Infrastructure;
using BrasaZa.OctaneSdk.Interfaces;

namespace BrasaZa.OctaneSdk {
    class OctaneSdkDirection : IOctaneSdkDirection
    {
        private readonly IOctaneReader _octaneReader;

        public OctaneSdkDirection(IOctaneReader octaneReader) {
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
        }

        #region Implementation of IDataSource

        public IDataSource ParentDataSource { get; set; }

        public Task ApplyConfiguration()
        {
            // DirectionConfig must be assigned before this call, because its Content is read
            // without a null check.
            return _octaneReader.ApplyConfiguration(DirectionConfig.Content);
        }

        public bool IsRunning { get; private set; }

        public bool IsUserEnabled { get; set; }

        public DataSourceConfig<Settings> DirectionConfig { get; set; }

        public async Task StartAsync() {
            // A disabled source attaches no handler and leaves IsRunning false.
            if (!IsUserEnabled) {
                return;
            }
            _octaneReader.DirectionReported += OctaneReaderOnDirectionReported;
            // IsRunning turns true only after this await completes. If the start throws, the
            // handler stays attached and IsRunning stays false.
            await _octaneReader.StartAsync(DirectionConfig.Content);
            IsRunning = true;
        }

        #endregion

        #region Implementation of IOctaneSdkDirection

        public event EventHandler<DirectionTagReport> DirectionReport;

        private void OctaneReaderOnDirectionReported(object sender, DirectionReport report)
        {
            var epc = new Epc(report.Epc.ToList());
            var firstSeenSector = report.FirstSeenSector;
            var lastReadSector = report.LastReadSector;
            var firstSeenTimestamp = report.FirstSeenTimestamp.ToDateTimeOffset();
            var lastReadTimestamp = report.LastReadTimestamp.ToDateTimeOffset();
            // The cast maps by numeric value, so both enums must keep matching member values.
            var reportType = (BrasaZa.Direction.DirectionReportType)report.ReportType;
            var directionTagReport = new DirectionTagReport(epc, ParentDataSource, reportType, firstSeenSector, lastReadSector, firstSeenTimestamp, lastReadTimestamp);
            DirectionReport?.Invoke(this, directionTagReport);
        }

        public void Stop()
        {
            _octaneReader.Stop();
            // Stop does not check IsUserEnabled. Removing a handler that was never attached has no
            // effect.
            _octaneReader.DirectionReported -= OctaneReaderOnDirectionReported;
            IsRunning = false;
        }

        #endregion
    }
}
