using Impinj.Location.Algorithms.Interfaces;
using BrasaZa.Location.Interfaces;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// A wrapper around the Impinj Octane SDK to support locationing use cases.
    /// </summary>
    /// <remarks>
    /// Similar to <see cref="IOctaneInventoryDataSource"/>, this is meant to provide 
    /// a simple interface for a consumer to manage interaction with a given reader.
    /// This provides the ability for the consumer to receive <see cref="BrasaZa.Location.LocationTagReport"/> objects,
    /// and their Start/Stop functionality should map to the existing Octane SDK
    /// StartOperation/StopOperation functionality.
    /// This wrapper can be used to simply start/stop tag locationing functionality on a given reader, or
    /// interface with a localization server and/or other readers.
    /// </remarks>
    public interface IOctaneLocationDataSource : ILocationDataSource<Settings>, IOctaneDataSource, IReader
    {
        /// <summary>
        /// Is it possible to configure the reader's frequency based on the list of frequencies returned by <see cref="ILocationDataSource"/>
        /// </summary>
        /// <remarks>Only valid if connected</remarks>
        bool IsFrequencyConfigurationCapable { get; }
    }
}
