// Stand-in for the reader SDK's tag data, reports, events, tag operations and their results, written from the callers
// in this project. The simulated reader (ImpinjReader) fills them in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Impinj.OctaneSdk
{
    /// <summary>The handler of an ImpinjReader event: the reader and what it reports.</summary>
    public delegate void ImpinjReaderEventHandler<in T>(ImpinjReader reader, T e);

    public class OctaneSdkException : Exception
    {
        public OctaneSdkException(string message) : base(message) { }
    }

    public enum MemoryBank { Reserved, Epc, Tid, User }

    /// <summary>Tag memory words, written as upper-case hex without separators.</summary>
    public class TagData
    {
        private List<ushort> _words = new List<ushort>();

        /// <summary>The words as hex, for XML serialisation.</summary>
        [XmlText]
        public string Hex
        {
            get => ToHexString();
            set => _words = FromHexString(value)._words;
        }

        /// <summary>Reads whole words of hex digits (spaces ignored); anything else is a FormatException.</summary>
        public static TagData FromHexString(string hex)
        {
            string digits = (hex ?? "").Replace(" ", "");
            if (digits.Length % 4 != 0) throw new FormatException("Tag data must be whole 16-bit words of hex: " + hex);
            var data = new TagData();
            for (int i = 0; i < digits.Length; i += 4)
                data._words.Add(ushort.Parse(digits.Substring(i, 4), NumberStyles.AllowHexSpecifier));
            return data;
        }

        internal static TagData FromWords(IEnumerable<ushort> words) => new TagData { _words = words.ToList() };

        public List<ushort> ToList() => new List<ushort>(_words);

        public string ToHexString() => string.Concat(_words.Select(w => w.ToString("X4")));
    }

    /// <summary>A reader time: microseconds since 1970-01-01 UTC.</summary>
    public class ImpinjTimestamp
    {
        internal ImpinjTimestamp(DateTime time)
        {
            Utc = (ulong)((time.ToUniversalTime() - DateTime.UnixEpoch).Ticks / 10);
        }

        public ulong Utc { get; }

        public DateTime LocalDateTime => DateTime.UnixEpoch.AddTicks((long)Utc * 10).ToLocalTime();
    }

    /// <summary>One read of a tag.</summary>
    public class Tag
    {
        public TagData Epc { get; internal set; }
        public TagData Tid { get; internal set; }
        public ImpinjTimestamp FirstSeenTime { get; internal set; }
        public double PeakRssiInDbm { get; internal set; }
        public ushort AntennaPortNumber { get; internal set; }
        public double ChannelInMhz { get; internal set; }
        public bool IsRfPhaseAnglePresent { get; internal set; }
        public double PhaseAngleInRadians { get; internal set; }
        public bool IsRfDopplerFrequencyPresent { get; internal set; }
        public double RfDopplerFrequency { get; internal set; }
    }

    public class TagReport
    {
        public List<Tag> Tags { get; } = new List<Tag>();
    }

    public enum LocationReportType { Entry = 0, Update = 1, Exit = 2 }

    public enum DirectionReportType { Entry = 0, Update = 1, Exit = 2 }

    public class LocationConfidenceFactors
    {
        /// <summary>Reads of the tag since its previous report.</summary>
        public ushort ReadCount { get; internal set; }
        public List<uint> Data { get; internal set; } = new List<uint>();
    }

    public class LocationReport
    {
        public TagData Epc { get; internal set; }
        public ImpinjTimestamp Timestamp { get; internal set; }
        public int LocationXCm { get; internal set; }
        public int LocationYCm { get; internal set; }
        public LocationConfidenceFactors ConfidenceFactors { get; internal set; }
        public LocationReportType ReportType { get; internal set; }
    }

    public class DirectionReport
    {
        public TagData Epc { get; internal set; }
        public byte FirstSeenSector { get; internal set; }
        public byte LastReadSector { get; internal set; }
        public ImpinjTimestamp FirstSeenTimestamp { get; internal set; }
        public ImpinjTimestamp LastReadTimestamp { get; internal set; }
        public DirectionReportType ReportType { get; internal set; }
    }

    /// <summary>Metric id/value pairs: 100 previous cycle duration (µs), 101 reads, 102 tags in that cycle.</summary>
    public class DiagnosticReport
    {
        public List<uint> Metrics { get; } = new List<uint>();
    }

    public class GpiEvent
    {
        public ushort PortNumber { get; internal set; }
        public bool State { get; internal set; }
    }

    public class ReaderStartedEvent { }

    public class ReaderStoppedEvent { }

    public enum ReadResultStatus { Success, NoResponseFromTag, NonspecificTagError, NonspecificReaderError }

    public enum WriteResultStatus
    {
        Success,
        TagMemoryOverrunError,
        TagMemoryLockedError,
        InsufficientPower,
        NonspecificTagError,
        NoResponseFromTag,
        NonspecificReaderError
    }

    /// <summary>An operation on tag memory; AccessPassword null means none.</summary>
    public abstract class TagOp
    {
        public MemoryBank MemoryBank { get; set; }
        public ushort WordPointer { get; set; }
        public TagData AccessPassword { get; set; }
    }

    /// <summary>Reads WordCount words (0: to the end of the bank).</summary>
    public class TagReadOp : TagOp
    {
        public ushort WordCount { get; set; }
    }

    public class TagWriteOp : TagOp
    {
        public TagData Data { get; set; }
    }

    /// <summary>The tags an op sequence runs on: those whose bank holds Data (hex) from BitPointer.</summary>
    public class TargetTag
    {
        public MemoryBank MemoryBank { get; set; }
        public ushort BitPointer { get; set; }
        public string Data { get; set; }
    }

    /// <summary>Ops run once on each target tag while the reader runs.</summary>
    public class TagOpSequence
    {
        public TargetTag TargetTag { get; } = new TargetTag();
        public List<TagOp> Ops { get; } = new List<TagOp>();
    }

    public abstract class TagOpResult
    {
        public Tag Tag { get; internal set; }
    }

    public class TagReadOpResult : TagOpResult
    {
        public TagData Data { get; internal set; }
        public ReadResultStatus Result { get; internal set; }
    }

    public class TagWriteOpResult : TagOpResult
    {
        public WriteResultStatus Result { get; internal set; }
    }

    /// <summary>The results of the ops run on one tag.</summary>
    public class TagOpReport : IEnumerable<TagOpResult>
    {
        internal List<TagOpResult> Results { get; } = new List<TagOpResult>();

        public IEnumerator<TagOpResult> GetEnumerator() => Results.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
