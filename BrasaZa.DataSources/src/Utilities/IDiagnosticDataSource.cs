namespace BrasaZa.DataSources.Utilities
{
    using BrasaZa.DataSources.Interfaces;

    /// <summary>
    /// A data source that offers diagnostics; GpoDataSource is null when it has no output ports
    /// to drive.
    /// </summary>
    public interface IDiagnosticDataSource : IDataSource
    {
        IGpoDataSource GpoDataSource { get; }
    }
}
