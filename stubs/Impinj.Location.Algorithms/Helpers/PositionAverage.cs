// Stand-in for the location algorithms library: averaging of positions.
using System.Collections.Generic;
using System.Numerics;

namespace Impinj.Location.Algorithms.Helpers
{
    public static class PositionAverage
    {
        /// <summary>
        /// Average of the positions weighted by their weights; equal weights when they add up to zero.
        /// </summary>
        public static Vector2 Weighted(ICollection<KeyValuePair<Vector2, double>> weightedPositions)
        {
            double totalWeight = 0;
            foreach (var weightedPosition in weightedPositions)
            {
                totalWeight += weightedPosition.Value;
            }

            double x = 0;
            double y = 0;
            foreach (var weightedPosition in weightedPositions)
            {
                double share = totalWeight > 0 ? weightedPosition.Value / totalWeight : 1.0 / weightedPositions.Count;
                x += weightedPosition.Key.X * share;
                y += weightedPosition.Key.Y * share;
            }

            return new Vector2((float)x, (float)y);
        }
    }
}
