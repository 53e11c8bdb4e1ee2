namespace BrasaZa.Configuration.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// Loads and saves module settings by settings name.
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Loads the settings stored under the name; when none are stored, new defaults are
        /// saved and returned with IsNew set.
        /// </summary>
        Task<T> LoadSettings<T>(string settingsName) where T : Settings, new();

        Task SaveSettings<T>(string settingsName, T settings) where T : Settings;
    }
}
