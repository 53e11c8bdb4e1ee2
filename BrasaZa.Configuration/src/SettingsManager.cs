/*
 * Keeps each settings object in the file settingsName plus extension directly in the settings
 * root, using StorageManager's locked JSON access. Loading falls back to saving fresh defaults.
 */
namespace BrasaZa.Configuration
{
    using System.Threading.Tasks;
    using BrasaZa.Configuration.Interfaces;

    /// <summary>
    /// Module settings, one file per settings name in the settings folder.
    /// </summary>
    public class SettingsManager : StorageManager, ISettingsManager
    {
        private readonly ISettingsPathInfo _settingsPathInfo;

        public SettingsManager(ISettingsPathInfo settingsPathInfo)
            : base(settingsPathInfo.SettingsLocation)
        {
            _settingsPathInfo = settingsPathInfo;
        }

        public async Task<T> LoadSettings<T>(string settingsName) where T : Settings, new()
        {
            // The empty sub-folder means the root itself: "Atlas" with ".json" reads
            // "{SettingsLocation}\Atlas.json".
            var (ok, settings) = await TryLoadObject<T>(string.Empty, settingsName + _settingsPathInfo.SettingsExtension).ConfigureAwait(false);
            if (ok)
            {
                return settings;
            }

            // Missing or unreadable settings are replaced with defaults and written back.
            var newSettings = new T { Version = _settingsPathInfo.SettingsDefaultVersion, IsNew = true };
            // The defaults are written before they are returned, so the next load finds the file.
            // IsNew is not stored, so it is false on that next load.
            await SaveSettings(settingsName, newSettings).ConfigureAwait(false);
            return newSettings;
        }

        public Task SaveSettings<T>(string settingsName, T settings) where T : Settings
        {
            return SaveObject(string.Empty, settingsName + _settingsPathInfo.SettingsExtension, settings);
        }
    }
}
