namespace BrasaZa.UI.Infrastructure.Events
{
    using BrasaZa.Infrastructure;
    using Prism.Events;

    /// <summary>
    /// Asks for the configuration view of the given kind to be collapsed. Compiled into the
    /// plain infrastructure assembly because plain libraries publish it.
    /// </summary>
    public class ConfigurationViewCollapseEvent : PubSubEvent<ShowcaseType>
    {
    }
}
