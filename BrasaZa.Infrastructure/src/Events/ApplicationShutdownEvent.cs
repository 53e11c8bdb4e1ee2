namespace BrasaZa.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Published as the application exits, so parts can save their state.
    /// </summary>
    public class ApplicationShutdownEvent : PubSubEvent
    {
    }
}
