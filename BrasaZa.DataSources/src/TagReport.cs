/*
 * Immutable record of one tag read: the reader's timestamp, EPC, peak RSSI and an optional TID.
 * The source is held through a WeakReference, so a report does not keep a removed source alive,
 * and callers must use TryGetTarget.
 */
using System;

using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;

namespace BrasaZa.DataSources
{
    public class TagReport
    {
        public TagReport(
            DateTime timestamp,
            Epc epc,
            IDataSource dataSource,
            double peakRssiInDbm = 0.0,
            Tid tid = null)
        {
            Timestamp = timestamp;
            Epc = epc;
            PeakRssiInDbm = peakRssiInDbm;
            DataSource = new WeakReference<IDataSource>(dataSource);
            Tid = tid;
            // Host clock time taken when the report is built, not when the tag was seen.
            TimestampHost = DateTime.Now;
        }
        public DateTime Timestamp { get; }

        public Epc Epc { get; }

        public WeakReference<IDataSource> DataSource { get; }

        public double PeakRssiInDbm { get; }

        public Tid Tid { get; }

        public DateTime TimestampHost { get; }
    }
}
