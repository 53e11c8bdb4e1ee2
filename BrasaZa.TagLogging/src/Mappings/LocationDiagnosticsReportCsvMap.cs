/*
 * Tells CsvHelper how to write a LocationDiagnosticsData row. Columns are host name, device
 * Timestamp as raw tick count, host timestamp in "o" form, and the diagnostic list. The counters
 * follow, each with a label such as "CycleTime: 12" inside the field.
 */
using System.Collections.Generic;
using System.Text;
using CsvHelper.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Location;

namespace BrasaZa.TagLogging.Mappings
{
    internal sealed class LocationDiagnosticsReportCsvMap : ClassMap<LocationDiagnosticsData>
    {
        public LocationDiagnosticsReportCsvMap()
        {
            Map(m => m.DataSource).ConvertUsing(m =>
            {
                m.DataSource.TryGetTarget(out var target);
                return target?.Hostname ?? string.Empty;
            });
            Map(m => m.Timestamp).ConvertUsing(m => m.Timestamp.Ticks.ToString());
            Map(m => m.TimestampHost).ConvertUsing(m => m.TimestampHost.ToString("o"));
            Map(m => m.Diagnostic).ConvertUsing(m => DiagnosticToString(m.Diagnostic));
            Map(m => m.CycleTime).ConvertUsing(m => $"CycleTime: {m.CycleTime}");
            Map(m => m.TotalReads).ConvertUsing(m => $"TotalReads: {m.TotalReads}");
            Map(m => m.UniqueueTags).ConvertUsing(m => $"UniqueTags: {m.UniqueueTags}");
        }

        /// <summary>
        /// Joins the values after a fixed label. For example, [4, 7, 9] gives "Diagnostic : 4,7,9".
        /// A null or empty list still gives "Diagnostic : ".
        /// </summary>
        private string DiagnosticToString(List<uint> data)
        {
            StringBuilder strBuilder = new StringBuilder("Diagnostic : ");
            if (data != null && data.Count > 0)
            {
                strBuilder.Append(data[0]);
                for (int i = 1; i < data.Count; i++)
                {
                    strBuilder.Append("," + data[i]);
                }
            }

            return strBuilder.ToString();
        }
    }
}
