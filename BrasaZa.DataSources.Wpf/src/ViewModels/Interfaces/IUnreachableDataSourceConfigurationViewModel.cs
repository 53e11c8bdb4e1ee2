/*
 * Binding contract for an unreachable data source: the selected placeholder, a retry command, and
 * a retry-in-progress flag.
 */
using BrasaZa.DataSources.Interfaces;
using Prism.Commands;

namespace BrasaZa.DataSources.Wpf.ViewModels.Interfaces
{
    public interface IUnreachableDataSourceConfigurationViewModel
    {
        bool IsRetrying { get; set; }

        IUnreachableDataSource SelectedDataSource { get; set; }

        DelegateCommand RetryCommand { get; }
    }
}
