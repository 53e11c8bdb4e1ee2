using Prism.Events;

namespace BrasaZa.Showcases.Events
{
    /// <summary>
    /// This event is raised only when start has been approved, but with a warning
    /// </summary>
    public class ShowcaseStartApprovedEventWithWarning : PubSubEvent<string>
    {
    }
}
