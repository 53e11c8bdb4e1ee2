using System.Collections.ObjectModel;
using BrasaZa.DataSources;
using BrasaZa.Inventory.Interfaces;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// Adds to the generic inventory contract the members that only an Octane reader can provide.
    /// </summary>
    public interface IOctaneInventoryDataSource : IInventoryDataSource<Settings>, IOctaneDataSource
    {
        /// <summary>
        /// The antenna IDs that are in a valid read configuration
        /// </summary>
        ReadOnlyCollection<ushort> OptimizedAntennaList { get; }

        /// <summary>
        /// Is it possible to configure the reader's frequency based on the list of frequencies returned by <see cref="IInventoryDataSource"/>
        /// </summary>
        /// <remarks>Only valid if connected</remarks>
        bool IsFrequencyConfigurationCapable { get; }
    }
}
