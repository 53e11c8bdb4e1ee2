using BrasaZa.DataSources.Wpf.Interfaces;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using BrasaZa.DataSources.Interfaces;
using Prism.Unity;

namespace BrasaZa.DataSources.Wpf
{
    /// <summary>
    /// Provides a mechanism for registering and resolving data source specific configuration views.
    /// </summary>
    public class ConfigurationViewRegistry : IConfigurationViewRegistry
    {
        readonly IUnityContainer _container;
        /// <summary>
        /// Maps each data source type to the name of the view registered for it; one view per data
        /// source type, since Add throws on a second registration of the same type.
        /// </summary>
        readonly Dictionary<Type, string> _configurationViewDictionary = new Dictionary<Type, string>();
        readonly Type _iDataSourceType = typeof(IDataSource);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationViewRegistry"/> class.
        /// </summary>
        public ConfigurationViewRegistry(IUnityContainer container)
        {
            _container = container ?? throw new ArgumentNullException("container");
        }


        /// <summary>
        /// Registers data source specific configuration views. Should only be called from module initializers.
        /// </summary>
        public void RegisterDataSourceConfigurationView<TDataSource, TView>()
            where TDataSource : IDataSource
            where TView : UserControl
        {
            // The view is registered for navigation under its type name, which is the same name
            // stored below and later resolved for navigation.
            _container.RegisterTypeForNavigation<TView>();
            _configurationViewDictionary.Add(typeof(TDataSource), typeof(TView).Name);
        }


        /// <summary>
        /// Resolves configuration view names given the configured type for a specific data source. This method is intended for
        /// use by view navigation.
        /// </summary>
        public IEnumerable<string> ResolveAllConfigurationViewNames(Type dataSourceType)
        {
            // For each interface of the source other than IDataSource, take the first registered
            // source type that implements that interface and that the source itself implements.
            // Interfaces with no match yield null and are dropped, and Distinct keeps a view from
            // appearing twice when several interfaces lead to the same registration.
            return dataSourceType
                .GetInterfaces()
                .Where(i => i != _iDataSourceType)
                .Select(i =>_configurationViewDictionary.FirstOrDefault(pair=> i.IsAssignableFrom(pair.Key) && pair.Key.IsAssignableFrom(dataSourceType)).Value)
                .Where(v => v != null)
                .Distinct();
        }
    }
}
