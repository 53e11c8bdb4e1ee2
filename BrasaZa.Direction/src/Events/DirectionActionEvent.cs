/*
 * Prism event that announces when a direction run starts or stops.
 */
using BrasaZa.Infrastructure;
using Prism.Events;

namespace BrasaZa.Direction.Events
{
    public class DirectionActionEvent : PubSubEvent<DataSourceAction>
    {
    }
}
