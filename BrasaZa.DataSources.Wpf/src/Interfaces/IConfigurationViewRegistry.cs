using System;
using System.Collections.Generic;
using System.Windows.Controls;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.DataSources.Wpf.Interfaces
{
    /// <summary>
    /// Maps data source interfaces to the configuration views (tabs) shown for a data source.
    /// </summary>
    public interface IConfigurationViewRegistry
    {
        void RegisterDataSourceConfigurationView<TDataSource, TView>()
            where TDataSource : IDataSource
            where TView : UserControl;

        IEnumerable<string> ResolveAllConfigurationViewNames(Type dataSourceType);
    }
}
