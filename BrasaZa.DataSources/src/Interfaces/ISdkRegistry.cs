using System.Collections.Generic;

namespace BrasaZa.DataSources.Interfaces
{
    /// <summary>
    /// Interface for a registry of SDK factories.
    /// </summary>
    public interface ISdkRegistry
    {
        /// <summary>
        /// Register an SDK with the Data Source Manager's unity container.  This must ultimately occur in the main
        /// program during unity initialization (because the main program is the only scope that has references to
        /// SDK assemblies).
        /// </summary>
        /// <typeparam name="TFactory">
        /// Type for the SDK factory class.
        /// </typeparam>
        void RegisterSdkFactory<TFactory>() where TFactory : IDataSourceFactory;

        /// <summary>
        /// Read-only view in registration order; AddDataSource requires exactly one factory per
        /// kind.
        /// </summary>
        IReadOnlyList<IDataSourceFactory> DataSourceFactories { get; }
    }
}
