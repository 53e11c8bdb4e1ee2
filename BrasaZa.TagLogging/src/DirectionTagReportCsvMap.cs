/*
 * Tells CsvHelper how to write a DirectionTagReport as one CSV row. Timestamps are written in
 * round-trip "o" format, the EPC, report type and sectors as their ToString text, and the data
 * source as its host name. Columns follow the order of the Map calls.
 */
using System.Reflection.Emit;
using CsvHelper;
using CsvHelper.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction;

namespace BrasaZa.TagLogging
{
    internal sealed class DirectionTagReportCsvMap : ClassMap<DirectionTagReport>
    {
        public DirectionTagReportCsvMap()
        {
            Map(m => m.TimestampHost).ConvertUsing((DirectionTagReport m) => m.TimestampHost.ToString("o"));
            Map(m => m.Epc).ConvertUsing(m => m.Epc.ToString());
            Map(m => m.DirectionReportType).ConvertUsing((DirectionTagReport m) => m.DirectionReportType.ToString());
            Map(m => m.FirstSeenSector).ConvertUsing((DirectionTagReport m) => m.FirstSeenSector.ToString());
            Map(m => m.FirstSeenTimestamp).ConvertUsing((DirectionTagReport m) => m.FirstSeenTimestamp.ToString("o"));
            Map(m => m.LastSeenSector).ConvertUsing((DirectionTagReport m) => m.LastSeenSector.ToString());
            Map(m => m.LastSeenTimestamp).ConvertUsing((DirectionTagReport m) => m.LastSeenTimestamp.ToString("o"));
            // DataSource is a weak reference. When its target has been collected, the column is
            // written as an empty string instead of throwing.
            Map(m => m.DataSource).ConvertUsing((DirectionTagReport m) =>
            {
                m.DataSource.TryGetTarget(out var target);
                return target?.Hostname ?? string.Empty;
            });
        }
    }
}
