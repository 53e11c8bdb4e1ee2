/*
 * Exposes a reader's input-port triggers as a bindable collection, plus whether inputs are
 * supported.
 */
namespace BrasaZa.DataSources.Utilities
{
    using System.Collections.ObjectModel;

    public interface IGpiConfiguration
    {
        ObservableCollection<IGpiControl> GpiControls { get; }

        bool SupportsGpi { get; }
    }
}
