namespace BrasaZa.Configuration
{
    using Newtonsoft.Json;

    /// <summary>
    /// Base of the settings a module keeps through ISettingsManager, one JSON file per settings
    /// name.
    /// </summary>
    public abstract class Settings : VersionedData
    {
        /// <summary>
        /// True when the settings manager found no stored settings and created these defaults.
        /// </summary>
        [JsonIgnore]
        public bool IsNew { get; internal set; }
    }
}
