/*
 * Prism event published with a data source before it is removed from the list.
 */
namespace BrasaZa.DataSources.Events
{
    using Prism.Events;
    using BrasaZa.DataSources.Interfaces;

    public class DeleteDataSourceEvent : PubSubEvent<IDataSource>
    {
    }
}
