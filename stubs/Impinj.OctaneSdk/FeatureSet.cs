// Stand-in for the reader SDK's feature set and model enums, written from the callers in this project. The simulated
// reader fills the feature set from its description.
using System.Collections.Generic;

namespace Impinj.OctaneSdk
{
    /// <summary>Reader models; each value is the model number the reader reports.</summary>
    public enum ReaderModel : uint
    {
        SpeedwayR220 = 2001001,
        SpeedwayR420 = 2001002,
        XArray = 2001004,
        XSpan = 2001007,
        SpeedwayR120 = 2001009,
        R700 = 2001052,
        M700 = 2001062
    }

    /// <summary>RF modes; each value is the RF mode number (Settings.RfMode, FeatureSet.RfModes).</summary>
    public enum ReaderMode : uint
    {
        MaxThroughput = 0,
        Hybrid = 1,
        DenseReaderM4 = 2,
        DenseReaderM8 = 3,
        MaxMiller = 4,
        DenseReaderM4Two = 5,
        AutoSetDenseReader = 1000,
        AutoSetDenseReaderDeepScan = 1002,
        AutoSetStaticFast = 1003,
        AutoSetStaticDrm = 1004,
        AutoSetCustom = 1005
    }

    public enum CommunicationsStandardType { Unspecified }

    public class TxPowerTableEntry
    {
        public ushort Index { get; internal set; }
        public double Dbm { get; internal set; }
    }

    public class RxSensitivityTableEntry
    {
        public ushort Index { get; internal set; }
        public double Dbm { get; internal set; }
    }

    /// <summary>What the connected reader is and can do.</summary>
    public class FeatureSet
    {
        public string SerialNumber { get; internal set; }
        public uint ModelNumber { get; internal set; }
        public ReaderModel ReaderModel => (ReaderModel)ModelNumber;
        public CommunicationsStandardType CommunicationsStandard { get; internal set; }
        public bool IsHoppingRegion { get; internal set; }
        public List<uint?> RfModes { get; internal set; }
        public List<TxPowerTableEntry> TxPowers { get; internal set; }
        public List<double> TxFrequencies { get; internal set; }
        public List<RxSensitivityTableEntry> RxSensitivities { get; internal set; }
        public uint AntennaCount { get; internal set; }
        public ushort GpoCount { get; internal set; }
    }
}
