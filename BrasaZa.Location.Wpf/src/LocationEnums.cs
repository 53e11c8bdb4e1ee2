namespace BrasaZa.Location.Wpf
{
    /// <summary>
    /// Defines how point will be displayed.
    /// </summary>
    public enum PointDisplayType
    {
        DisplayOnlyComputedPosition,
        DisplayAllReportedPositions,
        DisplayAllReportedAndComputedPositions,
        HeatMap
    }

    enum EndOfCycleMetricsTypeId
    {
        /// <summary>
        /// The explicit values identify metric types; changing them breaks matching with the
        /// metrics that carry these ids.
        /// </summary>
        previous_cycle_duration_us = 100,
        previous_cycle_total_reads = 101,
        previous_cycle_total_tags = 102,
    }

    /// <summary>
    /// Whether to raise TOI File Summary info for each tags or only Total No of tags read.
    /// </summary>
    public enum TOISummaryInfoEventType
    {
        /// <summary>
        /// FileSummaryInfo carries per-file counts; OnlyTotalTagsRead carries just the overall
        /// total, with an empty file name and a zero file count.
        /// </summary>
        FileSummaryInfo,
        OnlyTotalTagsRead
    }
}
