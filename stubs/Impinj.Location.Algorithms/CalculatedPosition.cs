// Stand-in for the location algorithms library: a tag position fused over readers.
using System.Numerics;

namespace Impinj.Location.Algorithms
{
    public class CalculatedPosition
    {
        /// <summary>
        /// Fused position in centimetres. Callers may move it (e.g. out of a keep-out area).
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// Between 0 and 1; grows with the reads behind the position.
        /// </summary>
        public double Confidence { get; set; }
    }
}
