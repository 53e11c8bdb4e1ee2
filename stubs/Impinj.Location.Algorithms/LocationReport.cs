// Stand-in for the location algorithms library: one reader's report of a tag's position.
using System.Collections.Generic;
using System.Numerics;

namespace Impinj.Location.Algorithms
{
    public class LocationReport
    {
        /// <summary>
        /// Position reported by the reader, in centimetres.
        /// </summary>
        public Vector2 Coordinates { get; set; }

        public string Epc { get; set; }

        public List<uint> Data { get; set; }

        /// <summary>
        /// Reads behind this report; it weighs the report against other readers' reports.
        /// </summary>
        public uint ReadCount { get; set; }
    }
}
