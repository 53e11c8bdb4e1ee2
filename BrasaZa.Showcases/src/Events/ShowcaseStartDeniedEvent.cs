/*
 * Prism aggregator event that passes a single string payload to its subscribers.
 */
using Prism.Events;

namespace BrasaZa.Showcases.Events
{
    public class ShowcaseStartDeniedEvent : PubSubEvent<string>
    {
    }
}
