// Stand-in for the reader SDK's settings tree, written from the callers in this project. Settings round-trips through
// XmlSerializer (the program deep-copies it that way), so every part has a public parameterless constructor and
// public read/write members, and `new Settings()` leaves its lists empty; ImpinjReader.QueryDefaultSettings fills them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Impinj.OctaneSdk
{
    /// <summary>Everything a reader is configured with by ApplySettings.</summary>
    public class Settings
    {
        public AntennaConfigGroup Antennas { get; set; } = new AntennaConfigGroup();
        public GpiConfigGroup Gpis { get; set; } = new GpiConfigGroup();
        public AutoStartConfig AutoStart { get; set; } = new AutoStartConfig();
        public AutoStopConfig AutoStop { get; set; } = new AutoStopConfig();
        public ReportConfig Report { get; set; } = new ReportConfig();
        public FilterSettings Filters { get; set; } = new FilterSettings();
        public SpatialConfig SpatialConfig { get; set; } = new SpatialConfig();
        /// <summary>The RF mode number (a <see cref="ReaderMode"/> value).</summary>
        public uint RfMode { get; set; }
        public SearchMode SearchMode { get; set; }
        public ushort Session { get; set; }
        public ushort TagPopulationEstimate { get; set; }
        /// <summary>The channels to use; empty means every channel of the region.</summary>
        public List<double> TxFrequenciesInMhz { get; set; } = new List<double>();
        public List<double> ReducedPowerFrequenciesInMhz { get; set; } = new List<double>();
    }

    public class AntennaConfig
    {
        public ushort PortNumber { get; set; }
        public bool IsEnabled { get; set; }
        public bool MaxTxPower { get; set; }
        public double TxPowerInDbm { get; set; }
        public bool MaxRxSensitivity { get; set; }
        public double RxSensitivityInDbm { get; set; }
    }

    /// <summary>The antennas, one entry per port; serialised as the list of its entries.</summary>
    public class AntennaConfigGroup : IEnumerable<AntennaConfig>
    {
        public List<AntennaConfig> AntennaConfigs { get; set; } = new List<AntennaConfig>();

        public int Length => AntennaConfigs.Count;

        /// <summary>Sets the transmit power of every antenna (no longer the maximum).</summary>
        public double TxPowerInDbm
        {
            set
            {
                foreach (AntennaConfig antenna in AntennaConfigs)
                {
                    antenna.TxPowerInDbm = value;
                    antenna.MaxTxPower = false;
                }
            }
        }

        /// <summary>Sets the receive sensitivity of every antenna (no longer the maximum).</summary>
        public double RxSensitivityInDbm
        {
            set
            {
                foreach (AntennaConfig antenna in AntennaConfigs)
                {
                    antenna.RxSensitivityInDbm = value;
                    antenna.MaxRxSensitivity = false;
                }
            }
        }

        public AntennaConfig GetAntenna(ushort portNumber)
        {
            return AntennaConfigs.FirstOrDefault(a => a.PortNumber == portNumber)
                   ?? throw new OctaneSdkException("Invalid antenna port number: " + portNumber);
        }

        public void Add(AntennaConfig antenna) => AntennaConfigs.Add(antenna);

        public IEnumerator<AntennaConfig> GetEnumerator() => AntennaConfigs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GpiConfig
    {
        public ushort PortNumber { get; set; }
        public bool IsEnabled { get; set; }
        public uint DebounceInMs { get; set; }
    }

    /// <summary>The GPI ports, one entry per port; serialised as the list of its entries.</summary>
    public class GpiConfigGroup : IEnumerable<GpiConfig>
    {
        private readonly List<GpiConfig> _gpis = new List<GpiConfig>();

        public GpiConfig GetGpi(ushort portNumber)
        {
            return _gpis.FirstOrDefault(g => g.PortNumber == portNumber)
                   ?? throw new OctaneSdkException("Invalid GPI port number: " + portNumber);
        }

        public void Add(GpiConfig gpi) => _gpis.Add(gpi);

        public IEnumerator<GpiConfig> GetEnumerator() => _gpis.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum AutoStartMode { None, GpiTrigger }

    public enum AutoStopMode { None, GpiTrigger }

    /// <summary>Starts the inventory when GPI port GpiPortNumber goes to GpiLevel (true = high).</summary>
    public class AutoStartConfig
    {
        public AutoStartMode Mode { get; set; }
        public ushort GpiPortNumber { get; set; }
        public bool GpiLevel { get; set; }
        public uint FirstDelayInMs { get; set; }
    }

    /// <summary>Stops the inventory when GPI port GpiPortNumber goes to GpiLevel (true = high).</summary>
    public class AutoStopConfig
    {
        public AutoStopMode Mode { get; set; }
        public ushort GpiPortNumber { get; set; }
        public bool GpiLevel { get; set; }
    }

    public class ReportConfig
    {
        public bool IncludeDopplerFrequency { get; set; }
        /// <summary>Reads run on every tag singulated, reported through TagOpComplete.</summary>
        public List<TagReadOp> OptimizedReadOps { get; set; } = new List<TagReadOp>();
    }

    public enum SearchMode { ReaderSelected, SingleTarget, DualTarget, TagFocus, SingleTargetReset, DualTargetBtoASelect }

    public enum TagFilterOp { Match, NotMatch }

    public enum TagFilterMode { None, OnlyFilter1, OnlyFilter2, Filter1AndFilter2, Filter1OrFilter2 }

    /// <summary>A filter on tag memory: BitCount bits of TagMask (hex) from BitPointer of the bank.</summary>
    public class TagFilter
    {
        public MemoryBank MemoryBank { get; set; } = MemoryBank.Epc;
        public ushort BitPointer { get; set; }
        public string TagMask { get; set; }
        public int BitCount { get; set; }
        public TagFilterOp FilterOp { get; set; }
    }

    public class FilterSettings
    {
        public TagFilterMode Mode { get; set; }
        public TagFilter TagFilter1 { get; set; } = new TagFilter();
        public TagFilter TagFilter2 { get; set; } = new TagFilter();
    }

    /// <summary>What a spatial reader reports while it runs: tags (inventory), locations or directions.</summary>
    public enum SpatialMode { Inventory, Location, Direction }

    public enum DirectionMode { HighPerformance, HighSensitivity }

    public enum DirectionFieldOfView { ReaderSelected, Wide, Narrow }

    public class SpatialConfig
    {
        public SpatialMode Mode { get; set; }
        public DirectionConfig Direction { get; set; } = new DirectionConfig();
        public LocationConfig Location { get; set; } = new LocationConfig();
        public PlacementConfig Placement { get; set; } = new PlacementConfig();
    }

    public class DirectionConfig
    {
        public List<ushort> EnabledSectorIDs { get; set; } = new List<ushort>();
        public DirectionMode Mode { get; set; }
        public ushort TagAgeIntervalSeconds { get; set; }
        public ushort UpdateIntervalSeconds { get; set; }
        public ushort TagPopulationLimit { get; set; }
        public DirectionFieldOfView FieldOfView { get; set; }
    }

    public class LocationConfig
    {
        public ushort ComputeWindowSeconds { get; set; }
        public double TxPowerInDbm { get; set; }
        public bool EntryReportEnabled { get; set; }
        public bool UpdateReportEnabled { get; set; }
        public bool ExitReportEnabled { get; set; }
        public bool DiagnosticReportEnabled { get; set; }
        public ushort TagAgeIntervalSeconds { get; set; }
        public ushort UpdateIntervalSeconds { get; set; }
        public List<ushort> DisabledAntennaList { get; set; } = new List<ushort>();
    }

    public class PlacementConfig
    {
        public ushort HeightCm { get; set; }
        public int FacilityXLocationCm { get; set; }
        public int FacilityYLocationCm { get; set; }
        public short OrientationDegrees { get; set; }
    }
}
