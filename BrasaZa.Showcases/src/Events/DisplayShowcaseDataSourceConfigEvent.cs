/*
 * Prism aggregator event whose subscribers receive a ShowcaseDataSourceInfo, a showcase name
 * paired with a data source.
 */
using Prism.Events;

namespace BrasaZa.Showcases.Events
{
    public class DisplayShowcaseDataSourceConfigEvent : PubSubEvent<ShowcaseDataSourceInfo>
    {
    }
}
