/*
 * Prism event published with a list each time one is added or loaded.
 */
using Prism.Events;

namespace BrasaZa.Toi.Events
{
    public class AddTagsOfInterestEvent : PubSubEvent<InternalTagsOfInterest>
    {
    }
}
