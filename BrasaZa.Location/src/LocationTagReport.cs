/*
 * Tag report carrying a tag's X and Y position in centimeters, its read count, extra data values
 * and its entry, update or exit kind, all set once by the constructor.
 */
using System;
using BrasaZa.DataSources;
using System.Collections.Generic;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;

namespace BrasaZa.Location
{
    public class LocationTagReport : TagReport
    {
        /// <summary>
        /// The data list is stored by reference, so later changes by the caller show through Data.
        /// </summary>
        public LocationTagReport(DateTime timestamp, Epc epc, IDataSource dataSource, int locationXCentimeter,
            int locationYCentimeter, ushort readCount, List<uint> data, LocationReportType reportType) : base(timestamp,
            epc, dataSource)
        {
            LocationXCentimeter = locationXCentimeter;
            LocationYCentimeter = locationYCentimeter;
            ReadCount = readCount;
            Data = data;
            ReportType = reportType;
        }

        public int LocationXCentimeter { get; }
        public int LocationYCentimeter { get; }
        public ushort ReadCount { get; }
        public List<uint> Data { get; }
        public LocationReportType ReportType { get; }
    }
}
