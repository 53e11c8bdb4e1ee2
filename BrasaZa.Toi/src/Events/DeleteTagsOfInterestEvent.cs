/*
 * Prism event published with a list after it has been removed.
 */
using Prism.Events;

namespace BrasaZa.Toi.Events
{
    public class DeleteTagsOfInterestEvent : PubSubEvent<InternalTagsOfInterest>
    {
    }
}
