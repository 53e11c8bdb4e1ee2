namespace BrasaZa.DataSources
{
    using System.Collections.Generic;
    using System.Linq;

    using Prism.Mvvm;

    /// <summary>
    /// Spacial antenna configuration.  Contains set of sectors and rings.  Note that CenterSector and CenterRing
    /// are actually part of the Sectors/Rings collections, but are exposed explicitly since there are benefits
    /// for the View to separate the receiver (Center) from the others.
    /// </summary>
    public class SpacialAntennaConfiguration : BindableBase
    {
        /// <summary>
        /// Creates a new spacial antenna configuration.
        /// </summary>
        /// <param name="sectors">
        /// The sectors.
        /// </param>
        /// <param name="rings">
        /// The rings.
        /// </param>
        public SpacialAntennaConfiguration(IEnumerable<Sector> sectors, IEnumerable<Ring> rings)
        {
            // The first sector and first ring are the center; both need at least one element or
            // First throws.
            var sectorList = sectors.ToList();
            CenterSector = sectorList.First();
            // Built from sectors only; antennas that appear in rings but no sector are not covered
            // by IsEnabled.
            Antennas = sectorList.SelectMany(s => s.Antennas).ToList();

            var ringList = rings.ToList();
            CenterRing = ringList.First();
            // Sectors and Rings exclude the center entries taken above.
            Sectors = new List<Sector>(sectorList.Skip(1));
            Rings = new List<Ring>(ringList.Skip(1));
        }

        public List<IAntenna> Antennas { get; }

        /// <summary>
        /// True if all the Antennas are enabled, false otherwise.
        /// </summary>
        public bool IsEnabled
        {
            get => Antennas.All(a => a.IsEnabled);
            set
            {
                foreach (var antenna in Antennas)
                {
                    antenna.IsEnabled = value;
                }

                // Center sector and ring are not bindable themselves, so views bound through them
                // are told to re-read.
                RaisePropertyChanged(nameof(CenterSector));
                RaisePropertyChanged(nameof(CenterRing));
            }
        }

        /// <summary>
        /// Gets the receiver sector.
        /// </summary>
        public Sector CenterSector { get; }

        /// <summary>
        /// Gets the receiver ring.
        /// </summary>
        public Ring CenterRing { get; }

        /// <summary>
        /// Gets the sectors.
        /// </summary>
        public List<Sector> Sectors { get; }

        /// <summary>
        /// Gets the Rings.
        /// </summary>
        public List<Ring> Rings { get; }
    }
}
