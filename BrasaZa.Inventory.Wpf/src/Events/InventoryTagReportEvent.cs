/*
 * Prism publish/subscribe event that carries an InventoryTagReport payload to its subscribers.
 */
using Prism.Events;

namespace BrasaZa.Inventory.Wpf.Events
{
    public class InventoryTagReportEvent : PubSubEvent<InventoryTagReport>
    {
    }
}
