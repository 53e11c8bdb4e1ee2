namespace BrasaZa.Configuration.Interfaces
{
    /// <summary>
    /// Where and how reader profiles are stored.
    /// </summary>
    public interface IPresetProfileSettings
    {
        /// <summary>
        /// File extension of profiles, e.g. ".profile".
        /// </summary>
        string ProfileExtension { get; }

        /// <summary>
        /// Root folder of the per-reader folders that also hold the custom profiles.
        /// </summary>
        string DataSourceSettingsLocation { get; }
    }
}
