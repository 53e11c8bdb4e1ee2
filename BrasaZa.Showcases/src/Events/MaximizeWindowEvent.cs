/*
 * Prism aggregator event that passes a single bool value to its subscribers.
 */
using Prism.Mvvm;
using Prism.Events;

namespace BrasaZa.Showcases.Events
{
    public class MaximizeWindowEvent:PubSubEvent<bool>
    {

    }
}
