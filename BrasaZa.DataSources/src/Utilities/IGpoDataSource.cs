namespace BrasaZa.DataSources.Utilities
{
    using System.Collections.Generic;

    /// <summary>
    /// A reader's output ports.
    /// </summary>
    public interface IGpoDataSource
    {
        List<IGpoControl> GpoControls { get; }

        bool IsGpoAvailable { get; }
    }
}
