/*
 * Immutable tag report from a direction reader, adding the report type, first and last seen
 * sectors and their timestamps to the base TagReport.
 */
using System;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;

namespace BrasaZa.Direction
{
    public class DirectionTagReport : TagReport
    {
        /// <summary>
        /// The base timestamp is firstSeenTimestamp.DateTime, which drops the offset: 10:00 at
        /// +02:00 becomes a plain 10:00 with no zone attached.
        /// </summary>
        public DirectionTagReport(Epc epc, IDataSource dataSource, DirectionReportType directionReportType,
            byte firstSeenSector, short lastSeenSector, DateTimeOffset firstSeenTimestamp,
            DateTimeOffset lastSeenTimestamp) : base(firstSeenTimestamp.DateTime, epc, dataSource, 0)
        {
            DirectionReportType = directionReportType;
            FirstSeenSector = firstSeenSector;
            LastSeenSector = lastSeenSector;
            FirstSeenTimestamp = firstSeenTimestamp;
            LastSeenTimestamp = lastSeenTimestamp;
        }

        public DirectionReportType DirectionReportType { get; }
        public byte FirstSeenSector { get; }
        public short LastSeenSector { get; }
        public DateTimeOffset FirstSeenTimestamp { get; }
        public DateTimeOffset LastSeenTimestamp { get; }
    }
}
