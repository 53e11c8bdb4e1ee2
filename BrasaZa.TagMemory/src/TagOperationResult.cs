using System;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.TagMemory.Enums;

namespace BrasaZa.TagMemory
{
    /// <summary>
    /// A tag report carrying the outcome of a read or write; Data holds words read and
    /// StatusMessage describes a failure.
    /// </summary>
    public class TagOperationResult : TagReport
    {
        public TagOperationResult(DateTime timestamp, Epc epc, IDataSource dataSource, double peakRssiInDbm = 0,
            Tid tid = null) : base(timestamp, epc, dataSource, peakRssiInDbm, tid)
        {
        }

        /// <summary>
        /// A result that names no tag or data source, as the reader raises it for the configured tag.
        /// </summary>
        public TagOperationResult(DateTime timestamp) : base(timestamp, null, null)
        {
        }

        public string StatusMessage { get; set; }
        public TagOperationStatusCode StatusCode { get; set; }
        public string Data { get; set; }
    }
}
