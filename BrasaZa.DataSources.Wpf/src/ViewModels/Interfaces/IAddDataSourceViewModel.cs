using System.Collections.Generic;
using BrasaZa.DataSources.Interfaces;
using Prism.Commands;

namespace BrasaZa.DataSources.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// Bound by the add data source view; the designer class implements it too.
    /// </summary>
    public interface IAddDataSourceViewModel
    {
        string Hostname { get; set; }

        string Nickname { get; set; }

        IReadOnlyList<IDataSourceFactory> DataSourceFactoryList { get; }

        string SelectedDataSourceKind { get; set; }

        bool UseTLS { get; set; }

        bool IsRetrying { get; set; }

        DelegateCommand ConfirmCommand { get; }

        DelegateCommand CancelCommand { get; }
    }
}
