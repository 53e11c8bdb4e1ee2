/*
 * Plain holder for one reading cycle's duration in microseconds, its read count and its tag count.
 */
namespace BrasaZa.Location.Wpf
{
    public class EndOfCycleMetrics
    {
        public uint previous_cycle_duration_us;
        public uint previous_cycle_total_reads;
        public uint previous_cycle_total_tags;
    }
}
