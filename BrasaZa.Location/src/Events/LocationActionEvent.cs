/*
 * Prism event carrying a DataSourceAction; the location manager publishes Start and Stop on it.
 */
using BrasaZa.Infrastructure;
using Prism.Events;

namespace BrasaZa.Location.Events
{
    public class LocationActionEvent : PubSubEvent<DataSourceAction>
    {
    }
}
