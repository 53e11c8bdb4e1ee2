namespace BrasaZa.DataSources
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Spacial antenna configuration ring.  Contains any number of antennas, but generally assumed to be geometrically
    /// contained near radially symmetric pattern.
    /// </summary>
    public class Ring
    {
        /// <summary>
        /// Create a new ring.
        /// </summary>
        /// <param name="ringId">
        /// The ring ID
        /// </param>
        /// <param name="antennas">
        /// Antennas in the ring.
        /// </param>
        public Ring(int ringId, IEnumerable<IAntenna> antennas)
        {
            RingId = ringId;
            // Copied, so later changes to the passed sequence do not affect the ring.
            Antennas = antennas.ToList();
        }

        /// <summary>
        /// Whether the antenna ring is enabled.  Will return true only if ALL antennas are enabled, and setting
        /// sets all antennas to that value.
        /// </summary>
        public bool IsEnabled
        {
            // An empty ring reports true, since All is true over no items.
            get => Antennas.All(a => a.IsEnabled);
            set
            {
                foreach (var antenna in Antennas)
                {
                    // Antennas are shared objects, so this also changes any sector holding the
                    // same antenna.
                    antenna.IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets ring ID.
        /// </summary>
        public int RingId { get; }

        /// <summary>
        /// Gets a list of antennas that are in the ring.
        /// </summary>
        public List<IAntenna> Antennas { get; }
    }
}
