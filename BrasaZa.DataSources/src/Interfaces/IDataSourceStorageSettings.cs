using Semver;

namespace BrasaZa.DataSources.Interfaces
{
    /// <summary>
    /// Generic interface for settings used by data sources
    /// </summary>
    public interface IDataSourceStorageSettings
    {
        string DataSourceSettingsLocation { get; }

        /// <summary>
        /// The file name used inside each UniqueId folder.
        /// </summary>
        string DataSourceSettingsFilename { get; }

        /// <summary>
        /// Version stamped on newly created default settings.
        /// </summary>
        SemVersion DataSourceSettingsDefaultVersion { get; }
    }
}
