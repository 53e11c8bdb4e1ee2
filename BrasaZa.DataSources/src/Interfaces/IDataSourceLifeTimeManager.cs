namespace BrasaZa.DataSources.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Adds, retries and deletes data sources, keyed by UniqueId.
    /// </summary>
    public interface IDataSourceLifeTimeManager
    {
        /// <summary>
        /// Gets the collection of all data sources.
        /// </summary>
        ReadOnlyObservableCollection<IDataSource> DataSources { get; }

        /// <summary>
        /// Gets the collection of all data source hostnames.
        /// </summary>
        ReadOnlyCollection<string> DataSourceHostnames { get; }

        /// <summary>
        /// Gets a collection of data sources factories.
        /// </summary>
        IReadOnlyList<IDataSourceFactory> DataSourceFactories { get; }

        /// <summary>
        /// Add a reader.
        /// </summary>
        Task AddDataSource(
            string hostname,
            string nickname,
            string dataSourceKind,
            string uniqueId = null,
            bool useTLS = false);

        /// <summary>
        /// Replaces the placeholder with a live source on success; throws DataSourceException on
        /// failure.
        /// </summary>
        Task RetryConnectionToUnreachableDataSource(IUnreachableDataSource unreachableDataSource);

        /// <summary>
        /// Also deletes the stored settings for the source.
        /// </summary>
        void DeleteDataSource(IDataSource dataSource);
    }
}
