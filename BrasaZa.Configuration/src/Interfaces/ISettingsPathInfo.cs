namespace BrasaZa.Configuration.Interfaces
{
    using Semver;

    /// <summary>
    /// Where and how module settings are stored.
    /// </summary>
    public interface ISettingsPathInfo
    {
        string SettingsLocation { get; }

        /// <summary>
        /// File extension of settings files, e.g. ".json".
        /// </summary>
        string SettingsExtension { get; }

        /// <summary>
        /// Version stamped on newly created default settings.
        /// </summary>
        SemVersion SettingsDefaultVersion { get; }
    }
}
