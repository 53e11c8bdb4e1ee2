/*
 * Prism aggregator event with no payload; the using directive sits inside the namespace.
 */
namespace BrasaZa.Showcases.Events
{
    using Prism.Events;

    public class ShowcaseStartRequestedEvent : PubSubEvent
    {
    }
}
