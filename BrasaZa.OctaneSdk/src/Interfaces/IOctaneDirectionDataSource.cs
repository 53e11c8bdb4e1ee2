using BrasaZa.Direction.Interfaces;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// Adds to the generic direction contract the members that only an Octane reader can provide.
    /// </summary>
    public interface IOctaneDirectionDataSource : IDirectionDataSource<Settings>, IOctaneDataSource
    {
        /// <summary>
        /// The sector names, which can be reset to the enabled sectors.
        /// </summary>
        new IResettableDirectionSectorNames SectorNames { get; }

        uint AntennaCount { get; }
    }
}
