namespace BrasaZa.DataSources.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for factories used by the data source manager to instantiate specific data sources.
    /// </summary>
    public interface IDataSourceFactory
    {
        /// <summary>
        /// Connects to a live reader; callers apply their own timeout.
        /// </summary>
        Task<IDataSource> InitializeDataSource(
            string hostname,
            string nickname = "",
            bool useTLS = false);

        /// <summary>
        /// Builds a placeholder without contacting the reader.
        /// </summary>
        Task<IDataSource> InitializeUnreachableDataSource(
            string hostname,
            string nickname = "",
            string uniqueId = "");

        string DataSourceKind { get; }
    }
}
