namespace BrasaZa.Direction
{
    /// <summary>
    /// The numeric values are explicit, so the names must not be renumbered: they are the reader's
    /// Entry (0), Update (1) and Exit (2) direction reports, named as the direction view reads them.
    /// </summary>
    public enum DirectionReportType
    {
        UturnEntrance = 0,
        ActiveSectorChanged = 1,
        UturnExit = 2
    }
}
