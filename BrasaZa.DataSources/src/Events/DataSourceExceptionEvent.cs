/*
 * Prism event whose payload is a DataSourceException, letting subscribers receive data source
 * failures.
 */
namespace BrasaZa.DataSources.Events
{
    using Prism.Events;

    public class DataSourceExceptionEvent : PubSubEvent<DataSourceException>
    {
    }
}
