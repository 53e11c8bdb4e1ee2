/*
 * Wraps a list of diagnostic metric values; the list is stored as given, not copied.
 */
using System.Collections.Generic;

namespace BrasaZa.Location
{
    public class LocationDiagnosticsReport
    {
        public LocationDiagnosticsReport(List<uint> metrics)
        {
            Metrics = metrics;
        }

        public List<uint> Metrics { get; set; }
    }
}
