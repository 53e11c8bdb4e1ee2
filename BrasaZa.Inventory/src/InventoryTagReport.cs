/*
 * A tag report that adds antenna, channel, transmit power, and optional phase angle and Doppler
 * frequency to the base report, all read-only.
 */
using System;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;

namespace BrasaZa.Inventory
{
    public class InventoryTagReport : TagReport
    {
        public InventoryTagReport(DateTime timestamp, Epc epc, IDataSource dataSource, double peakRssiInDbm, Tid tid, int antennaId, double channel, double power) : base(timestamp, epc, dataSource, peakRssiInDbm, tid)
        {
            AntennaId = antennaId;
            Channel = channel;
            TxPowerInDbm = power;

        }

        /// <summary>
        /// Chains to the first constructor, then sets the two optional measurements. A call with
        /// only the eight required arguments resolves to the first constructor, which leaves both
        /// values null.
        /// </summary>
        public InventoryTagReport(DateTime timestamp, Epc epc, IDataSource dataSource, double peakRssiInDbm, Tid tid, int antennaId, double channel, double power, double? phaseAngle = null, double? dopplerFrequency = null)
            : this(timestamp, epc, dataSource, peakRssiInDbm, tid, antennaId, channel, power)
        {
            PhaseAngle = phaseAngle;
            DopplerFrequency = dopplerFrequency;
        }
       
        /// <summary>
        /// None of these properties has a setter, so they are fixed by the constructor.
        /// </summary>
        public int AntennaId { get; }
        public double Channel { get; }
        public double TxPowerInDbm { get;  }
        public double? PhaseAngle { get; }
        public double? DopplerFrequency { get; }
    }
}
