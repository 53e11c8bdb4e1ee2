namespace BrasaZa.Configuration.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Read-only preset profiles, embedded in the assembly registered for their content type.
    /// A preset is an embedded resource named "...Presets.{profileType}.{model}.{file}{ProfileExtension}",
    /// or "...Presets.{profileType}.{model}-{antennaCount}.{file}{ProfileExtension}" for one antenna
    /// count only, holding a DataSourceConfig as JSON, e.g. Presets/Inventory.420.Default.profile.
    /// </summary>
    public interface IPresetProfileManager
    {
        /// <summary>
        /// The presets of the type for the model; with an antenna count, those made for that count,
        /// or the model's general presets when there are none.
        /// </summary>
        Task<List<DataSourceConfig<T>>> GetAvailableConfigurations<T>(string profileType, uint dataSourceModel, uint? antennaCount);

        /// <summary>
        /// The named preset, or null when there is none.
        /// </summary>
        Task<DataSourceConfig<T>> GetConfiguration<T>(string profileType, uint dataSourceModel, string profileName, uint? antennaCount);

        /// <summary>
        /// Presets with content T are read from T's assembly.
        /// </summary>
        void RegisterConfigurationAssembly<T>();
    }
}
