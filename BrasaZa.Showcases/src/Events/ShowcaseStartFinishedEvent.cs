/*
 * Prism aggregator event with no payload, so subscribers receive only the notification itself.
 */
using Prism.Events;

namespace BrasaZa.Showcases.Events
{
    public class ShowcaseStartFinishedEvent : PubSubEvent
    {

    }
}
