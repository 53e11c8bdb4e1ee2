namespace BrasaZa.DataSources
{
    using System.ComponentModel;

    /// <summary>
    /// Describes an antenna that is relevant to spatial configuration.
    /// </summary>
    public interface IAntenna : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets antenna port ID.
        /// </summary>
        int AntennaId { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this antenna is enabled.
        /// </summary>
        bool IsEnabled { get; set; }
    }
}
