/*
 * Tells CsvHelper how to write a LocationTagReport row. Columns are host name, device Timestamp as
 * tick count, host timestamp in "o" form, then report type, EPC, X and Y in centimeters, read
 * count, the Data list and peak RSSI, in that order.
 */
using System.Collections.Generic;
using System.Text;
using CsvHelper.Configuration;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Location;

namespace BrasaZa.TagLogging.Mappings
{
    internal sealed class LocationTagReportCsvMap : ClassMap<LocationTagReport>
    {
        public LocationTagReportCsvMap()
        {
            Map(m => m.DataSource).ConvertUsing(m =>
            {
                m.DataSource.TryGetTarget(out var target);
                return target?.Hostname ?? string.Empty;
            });
            Map(m => m.Timestamp).ConvertUsing(m => m.Timestamp.Ticks.ToString());
            Map(m => m.TimestampHost).ConvertUsing(m => m.TimestampHost.ToString("o"));
            Map(m => m.ReportType).ConvertUsing(m => m.ReportType.ToString());
            Map(m => m.Epc).ConvertUsing(m => m.Epc.ToString());
            Map(m => m.LocationXCentimeter).ConvertUsing(m => m.LocationXCentimeter.ToString());
            Map(m => m.LocationYCentimeter).ConvertUsing(m => m.LocationYCentimeter.ToString());
            Map(m => m.ReadCount).ConvertUsing(m => m.ReadCount.ToString());
            Map(m => m.Data).ConvertUsing(m => DataToString(m.Data));
            Map(m => m.PeakRssiInDbm).ConvertUsing(m => m.PeakRssiInDbm.ToString());
        }

        /// <summary>
        /// Joins the list into one comma-separated value with no label. For example, [5, 9] gives
        /// "5,9", and a null or empty list gives an empty string.
        /// </summary>
        private string DataToString(List<uint> data)
        {
            StringBuilder strBuilder = new StringBuilder(string.Empty);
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
