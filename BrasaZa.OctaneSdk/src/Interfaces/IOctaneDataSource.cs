using System.Collections.Generic;
using Org.LLRP.LTK.LLRPV1.Impinj;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// These are capability queries shared by the inventory and location data sources. Most values
    /// are meaningful only while a reader is connected.
    /// </summary>
    public interface IOctaneDataSource
    {
        bool AntennaHubEnabled { get; }

        bool IsR700 { get; }

        /// <summary>
        /// Returns the supported RF modes list of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<uint?> RfModes { get; }

        /// <summary>
        /// Returns the list of supported transmit frequencies of the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<double> TxFrequencies { get; }

        /// <summary>
        /// Returns the list of rx sensitivities in -dBm for the connected reader.
        /// </summary>
        /// <remarks>Only valid when connected</remarks>
        List<double> RxSensitivities { get; }

        /// <summary>
        /// Determines whether the reader's current regulatory setting is hopping or single channel
        /// </summary>
        bool IsHoppingRegion { get; }

        /// <summary>
        /// Returns the regulatory region for the reader.
        /// </summary>
        /// <remarks>Exceptions are logged internally, no null pointer returned</remarks>
        ENUM_ImpinjRegulatoryRegion RegulatoryRegion { get; }
    }
}
