/*
 * Prism aggregator event that hands subscribers an ActiveShowcase: its name, data source manager
 * and feed type.
 */
using Prism.Events;

namespace BrasaZa.Showcases.Events
{
    public class ShowcaseActiveEvent : PubSubEvent<ActiveShowcase>
    {
    }
}
