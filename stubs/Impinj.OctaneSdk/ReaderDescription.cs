// Device stand-in: the description of a simulated reader, `<address>.json` in the folder named by BRASAZA_SIM_READERS
// (JSON, camelCase; every field but "model" or "modelNumber" optional), e.g.
//   {"model":"SpeedwayR420","serialNumber":"SIM-R420-1","gpis":[false,false],"gpoCount":2,
//    "tags":[{"epc":"E2801160600002054C5A1B1F","tid":"E2801160200074CF","user":"00000000","accessPassword":"12345678",
//             "locked":["User"],"antennas":[1,2],"rssi":-52.5,"x":120,"y":-40,"sectors":[2,3]}]}
// The simulated reader reads it again on every report cycle, so a test changes the world by rewriting the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Org.LLRP.LTK.LLRPV1.Impinj;

namespace Impinj.OctaneSdk
{
    internal class ReaderDescription
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>A <see cref="ReaderModel"/> name; decides the model number unless ModelNumber is given.</summary>
        public string Model { get; set; }
        public uint? ModelNumber { get; set; }
        /// <summary>Default "SIM-" and the address.</summary>
        public string SerialNumber { get; set; }
        /// <summary>Default: the model's port count.</summary>
        public ushort? AntennaCount { get; set; }
        /// <summary>The level of each GPI port, port 1 first (true = high); their number is the GPI port count.</summary>
        public List<bool> Gpis { get; set; } = new List<bool>();
        public ushort GpoCount { get; set; }
        public ENUM_ImpinjRegulatoryRegion Region { get; set; } = ENUM_ImpinjRegulatoryRegion.FCC_Part_15_247;
        public bool Hopping { get; set; } = true;
        /// <summary>The region's channels; default 902.75 to 927.25 MHz in 0.5 MHz steps.</summary>
        public List<double> FrequenciesMhz { get; set; } = Enumerable.Range(0, 50).Select(i => 902.75 + 0.5 * i).ToList();
        public List<TagDescription> Tags { get; set; } = new List<TagDescription>();

        internal uint ModelNumberOrDefault(string address)
        {
            if (ModelNumber.HasValue) return ModelNumber.Value;
            if (Enum.TryParse(Model, true, out ReaderModel model)) return (uint)model;
            throw new OctaneSdkException($"The description of reader {address} names no known model: {Model}");
        }

        internal static ReaderDescription Load(string path, string address)
        {
            try
            {
                return JsonSerializer.Deserialize<ReaderDescription>(File.ReadAllText(path), Options)
                       ?? throw new OctaneSdkException($"The description of reader {address} is empty.");
            }
            catch (Exception ex) when (ex is JsonException || ex is IOException)
            {
                throw new OctaneSdkException($"The description of reader {address} cannot be read: {ex.Message}");
            }
        }
    }

    /// <summary>A tag in the reader's field. Memory is hex; x/y in cm; sectors 2..9.</summary>
    internal class TagDescription
    {
        public string Epc { get; set; }
        public string Tid { get; set; }
        public string User { get; set; }
        public string AccessPassword { get; set; }
        public string KillPassword { get; set; }
        /// <summary>Banks writable only with the tag's access password (the reserved bank is then unreadable too).</summary>
        public List<MemoryBank> Locked { get; set; } = new List<MemoryBank>();
        /// <summary>The antennas that see the tag; none listed: those of its sectors, or every antenna.</summary>
        public List<ushort> Antennas { get; set; } = new List<ushort>();
        public double Rssi { get; set; } = -60;
        public double Doppler { get; set; }
        public int? X { get; set; }
        public int? Y { get; set; }
        /// <summary>The sectors the tag is read in; the last enabled one is where it is now.</summary>
        public List<ushort> Sectors { get; set; } = new List<ushort>();
    }
}
