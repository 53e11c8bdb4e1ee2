/*
 * Prism event whose payload is a DataSourceAction, published by the inventory manager as Start or
 * Stop.
 */
using BrasaZa.Infrastructure;
using Prism.Events;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Inventory.Events
{
    public class InventoryActionEvent : PubSubEvent<DataSourceAction>
    {
    }
}
