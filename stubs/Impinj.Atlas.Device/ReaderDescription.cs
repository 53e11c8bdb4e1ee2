// Device stand-in: the reader description a simulated reader is served from (a JSON file, camelCase),
// e.g. {"serialNumber":"370-21-0001","model":"R700","antennaCount":4,"gpiCount":2,
//       "tags":[{"epc":"E2801160600002054C5A1B1F","antennas":[1,2],"rssi":-52.5}]}
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Impinj.Atlas.Device
{
    public class ReaderDescription
    {
        public string SerialNumber { get; set; }

        public string Model { get; set; } = "R700";

        public int AntennaCount { get; set; } = 4;

        public int GpiCount { get; set; }

        /// <summary>Whether the profiles list the regulatory test.</summary>
        public bool RegulatoryTest { get; set; } = true;

        public List<DescribedTag> Tags { get; set; } = new List<DescribedTag>();

        public static ReaderDescription Load(string path)
        {
            return JsonConvert.DeserializeObject<ReaderDescription>(File.ReadAllText(path));
        }
    }

    public class DescribedTag
    {
        /// <summary>EPC in hexadecimal.</summary>
        public string Epc { get; set; }

        /// <summary>Antenna ports that see this tag.</summary>
        public List<int> Antennas { get; set; } = new List<int>();

        /// <summary>Peak RSSI in dBm.</summary>
        public double Rssi { get; set; }
    }
}
