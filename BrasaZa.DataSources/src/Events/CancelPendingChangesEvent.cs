/*
 * Prism publish-subscribe event that carries one string payload to its subscribers.
 */
using Prism.Events;

namespace BrasaZa.DataSources.Events
{
    public class CancelPendingChangesEvent : PubSubEvent<string>
    {
    }
}
