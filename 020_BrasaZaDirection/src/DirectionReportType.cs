namespace BrasaZa.Direction
{
    /// <summary>
    /// The numeric values are explicit, so the names must not be renumbered.
    /// </summary>
    public enum DirectionReportType
    {
        Entry = 0,
        Update = 1,
        Exit = 2
    }
}
