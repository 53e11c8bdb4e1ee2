namespace BrasaZa.DataSources
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Spacial antenna configuration.  Contains a group of antennas that are spatially related.  Sector ID
    /// generally assumes a clock-face arrangement, but is not a requirement.
    /// </summary>
    public class Sector
    {
        /// <summary>
        /// Create a new sector.
        /// </summary>
        /// <param name="sectorId">
        /// Sector ID
        /// </param>
        /// <param name="antennas">
        /// Antennas in the sector.
        /// </param>
        public Sector(int sectorId, IEnumerable<IAntenna> antennas)
        {
            SectorId = sectorId;
            // Copied, so later changes to the passed sequence do not affect the sector.
            Antennas = antennas.ToList();
        }

        /// <summary>
        /// Whether the antenna sector is enabled.  Will return true only if ALL antennas are enabled, and setting
        /// sets all antennas to that value.
        /// </summary>
        public bool IsEnabled
        {
            // An empty sector reports true, since All is true over no items.
            get => Antennas.All(a => a.IsEnabled);
            set
            {
                foreach (var antenna in Antennas)
                {
                    // Antennas are shared objects, so this also changes any ring holding the same
                    // antenna.
                    antenna.IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets the sector ID.
        /// </summary>
        public int SectorId { get; }

        /// <summary>
        /// Gets a list of antennas that are in the sector.
        /// </summary>
        public List<IAntenna> Antennas { get; }
    }
}
