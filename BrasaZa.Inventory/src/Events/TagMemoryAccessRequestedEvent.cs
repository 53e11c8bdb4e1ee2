/*
 * Prism event whose payload is a TagInformation naming a tag by its EPC and TID.
 */
using Prism.Events;
using BrasaZa.Inventory;

namespace BrasaZa.Inventory.Events
{
    public class TagMemoryAccessRequestedEvent : PubSubEvent<TagInformation>
    {
    }
}
