namespace BrasaZa.UI.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Published once engineering mode is on, so modules can add their engineering-only views.
    /// </summary>
    public class EngineeringOnlyFeaturesEnabledEvent : PubSubEvent
    {
    }
}
