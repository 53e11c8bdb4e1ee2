namespace BrasaZa.Infrastructure
{
    /// <summary>
    /// Payload of the inventory, location and direction action events: a run started or stopped.
    /// </summary>
    public enum DataSourceAction
    {
        Start,
        Stop
    }
}
