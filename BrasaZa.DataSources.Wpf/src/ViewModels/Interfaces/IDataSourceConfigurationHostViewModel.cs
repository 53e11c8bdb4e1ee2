/*
 * Exposes the data source currently chosen in the configuration host, read-only.
 */
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.DataSources.Wpf.ViewModels.Interfaces
{
    public interface IDataSourceConfigurationHostViewModel
    {
        IDataSource SelectedDataSource { get; }
    }
}
