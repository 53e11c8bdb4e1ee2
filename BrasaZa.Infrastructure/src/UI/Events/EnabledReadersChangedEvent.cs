namespace BrasaZa.UI.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Published when the set of readers the user has enabled changes.
    /// </summary>
    public class EnabledReadersChangedEvent : PubSubEvent
    {
    }
}
