namespace BrasaZa.DataSources.Interfaces
{
    /// <summary>
    /// Placeholder for a known data source that could not be reached.
    /// </summary>
    public interface IUnreachableDataSource : IDataSource
    {
    }
}
