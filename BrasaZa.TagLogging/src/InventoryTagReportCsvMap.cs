/*
 * Tells CsvHelper how to write an InventoryTagReport row. The timestamp uses round-trip "o" format
 * and the EPC its ToString text. Antenna, RSSI, channel, phase angle and Doppler use CsvHelper's
 * default conversion. The data source is written as its host name, or empty once the weak
 * reference no longer holds a target.
 */
using System.Reflection.Emit;
using CsvHelper;
using CsvHelper.Configuration;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory;

namespace BrasaZa.TagLogging
{
    internal sealed class InventoryTagReportCsvMap : ClassMap<InventoryTagReport>
    {
        public InventoryTagReportCsvMap()
        {
            Map(m => m.Timestamp).ConvertUsing((InventoryTagReport m) => m.Timestamp.ToString("o"));
            Map(m => m.Epc).ConvertUsing(m => m.Epc.ToString());
            Map(m => m.AntennaId);
            Map(m => m.PeakRssiInDbm);
            Map(m => m.Channel);
            Map(m => m.DataSource).ConvertUsing((InventoryTagReport m) =>
            {
                m.DataSource.TryGetTarget(out var target);
                return target?.Hostname ?? string.Empty;
            });
            Map(m => m.PhaseAngle);
            Map(m => m.DopplerFrequency);
        }
    }
}
