namespace BrasaZa.Configuration
{
    using Newtonsoft.Json;
    using Semver;

    /// <summary>
    /// Stored data that carries the version of its format, written to JSON as a semantic version
    /// string such as "1.0.0".
    /// </summary>
    public class VersionedData
    {
        [JsonConverter(typeof(SemVersionJsonConverter))]
        public SemVersion Version { get; set; }
    }
}
