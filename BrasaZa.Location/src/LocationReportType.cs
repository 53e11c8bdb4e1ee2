/*
 * Kind of a location tag report: tag entry, position update or exit.
 */
namespace BrasaZa.Location
{
    public enum LocationReportType
    {
        Entry,
        Update,
        Exit
    }
}
