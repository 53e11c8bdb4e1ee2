namespace BrasaZa.Configuration
{
    /// <summary>
    /// A named reader configuration (profile) of content type T, as kept in a profile file.
    /// </summary>
    public class DataSourceConfig<T> : VersionedData
    {
        public string Name { get; set; }

        public T Content { get; set; }

        /// <summary>
        /// False for profiles the user may not change, such as presets.
        /// </summary>
        public bool IsModifiable { get; set; }
    }
}
