// Stand-in for the location algorithms library: fuses the positions several readers report for a tag.
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Impinj.Location.Algorithms.Helpers;
using Impinj.Location.Algorithms.Interfaces;

namespace Impinj.Location.Algorithms
{
    /// <summary>
    /// Keeps each reader's latest report per tag. A tag's position is the average of those reports'
    /// coordinates weighted by their read counts.
    /// </summary>
    public class WeightedAverage
    {
        private readonly Dictionary<string, Dictionary<IReader, LocationReport>> _latestReportsByEpc =
            new Dictionary<string, Dictionary<IReader, LocationReport>>();

        /// <summary>
        /// Records the reader's report and returns a new position of the tag fused over every reader
        /// that currently reports it. Its confidence grows with the total reads behind it.
        /// </summary>
        public CalculatedPosition AddRead(IReader reader, LocationReport report)
        {
            if (!_latestReportsByEpc.TryGetValue(report.Epc, out var latestReports))
            {
                latestReports = new Dictionary<IReader, LocationReport>();
                _latestReportsByEpc[report.Epc] = latestReports;
            }

            latestReports[reader] = report;

            double totalReads = latestReports.Values.Sum(r => (double)r.ReadCount);
            var weightedPositions = latestReports.Values
                .Select(r => new KeyValuePair<Vector2, double>(r.Coordinates, r.ReadCount))
                .ToList();

            return new CalculatedPosition
            {
                Position = PositionAverage.Weighted(weightedPositions),
                Confidence = totalReads / (totalReads + 1)
            };
        }

        /// <summary>
        /// Drops the reader's contribution to the tag's position.
        /// </summary>
        public void RemoveRead(string epc, IReader reader)
        {
            if (_latestReportsByEpc.TryGetValue(epc, out var latestReports)
                && latestReports.Remove(reader)
                && latestReports.Count == 0)
            {
                _latestReportsByEpc.Remove(epc);
            }
        }
    }
}
