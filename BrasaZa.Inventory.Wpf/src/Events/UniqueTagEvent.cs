/*
 * Prism publish/subscribe event that carries a UniqueTagUpdate payload to its subscribers.
 */
using BrasaZa.Inventory.Wpf.Models;
using Prism.Events;

namespace BrasaZa.Inventory.Wpf.Events
{
    public class UniqueTagEvent : PubSubEvent<UniqueTagUpdate>
    {
    }
}
