using System.Collections.Generic;
using BrasaZa.Direction.Interfaces;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// Interface definition for a direction sector names holder that can reset the text for the sector names
    /// </summary>
    public interface IResettableDirectionSectorNames : IDirectionSectorNames
    {
        /// <summary>
        /// Method used to reset the text of the direction sector names. The reason for this is that during run time it is
        /// possible for the sectors to change and we want the UI to immediately reflect those changes.
        /// </summary>
        /// <param name="enabledSectors">The sectors to use</param>
        void ResetSectorText(IEnumerable<ushort> enabledSectors);
    }
}
