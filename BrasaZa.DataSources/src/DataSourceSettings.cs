/*
 * Stored settings for one data source, saved under its UniqueId by the settings manager.
 * ShowcaseSourceSettings is keyed by showcase kind, such as Inventory, Direction or Location, and
 * starts out as an empty dictionary.
 */
using BrasaZa.Configuration;
using BrasaZa.Infrastructure;

namespace BrasaZa.DataSources
{
    using Semver;

    /// <summary>
    /// Settings for a single DataSource
    /// </summary>
    public class DataSourceSettings : VersionedData
    {
        public string DataSourceKind { get; set; }

        public string Hostname { get; set; }

        public string Nickname { get; set; }

        public string UniqueId { get; set; }

        public bool UseTLS { get; set; }

        public InitDictionary<string, ShowcaseSourceSettings> ShowcaseSourceSettings { get; set; } = new InitDictionary<string, ShowcaseSourceSettings>();
    }
}
