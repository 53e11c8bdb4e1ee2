/*
 * Tag-report subtype bundling a source's diagnostic values with its cycle time and its total read
 * and unique tag counts.
 */
using System;
using System.Collections.Generic;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Location
{
    public class LocationDiagnosticsData : TagReport
    {
        /// <summary>
        /// The timestamp is the local clock at construction, and the EPC passed to the base is
        /// null, so no tag is attached.
        /// </summary>
        public LocationDiagnosticsData(IDataSource dataSource, List<uint> diagnostic, uint cycleTime,
            uint totalReads, 
            uint uniqueueTags)
            : base(DateTime.Now, null, dataSource)
        {
            Diagnostic = diagnostic;

            CycleTime = cycleTime;
            TotalReads = totalReads;
            UniqueueTags = uniqueueTags;
        }

        public List<uint> Diagnostic { get; set; }

        public uint CycleTime { get; set; }
        public uint TotalReads { get; set; }
        public uint UniqueueTags { get; set; }
    }
}
