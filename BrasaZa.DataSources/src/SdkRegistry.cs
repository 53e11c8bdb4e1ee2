namespace BrasaZa.DataSources
{
    using System;
    using System.Collections.Generic;

    using BrasaZa.DataSources.Interfaces;

    using Unity;

    /// <summary>
    /// Registry of SDK factories.  This class is responsible for maintaining an index of SDK factories that
    /// can be used to create new data sources.
    /// </summary>
    public class SdkRegistry : ISdkRegistry
    {
        private readonly IUnityContainer _container;
        private List<IDataSourceFactory> _dataSourceFactories;

        public SdkRegistry(IUnityContainer container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _dataSourceFactories = new List<IDataSourceFactory>();
        }

        /// <summary>
        /// Register a new SDK
        /// </summary>
        /// <typeparam name="TFactory">
        /// Data source factory type
        /// </typeparam>
        public void RegisterSdkFactory<TFactory>()
            where TFactory : IDataSourceFactory
        {
            // Registered under the factory type name, so two factories with the same class name
            // would overwrite each other.
            _container.RegisterType<IDataSourceFactory, TFactory>(typeof(TFactory).Name);
            // Resolved at registration, so one factory instance is shared for the app's life.
            _dataSourceFactories.Add(_container.Resolve<IDataSourceFactory>(typeof(TFactory).Name));
        }

        public IReadOnlyList<IDataSourceFactory> DataSourceFactories => _dataSourceFactories.AsReadOnly();
    }
}
