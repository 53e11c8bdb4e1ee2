/*
 * Prism event published with each data source just added to the list.
 */
namespace BrasaZa.DataSources.Events
{
    using Prism.Events;
    using BrasaZa.DataSources.Interfaces;

    public class AddDataSourceEvent : PubSubEvent<IDataSource>
    {
    }
}
