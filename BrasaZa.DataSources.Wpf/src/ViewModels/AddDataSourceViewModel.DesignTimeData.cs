using BrasaZa.DataSources.Interfaces;
using Prism.Mvvm;
using System.Collections.Generic;

namespace BrasaZa.DataSources.Wpf.ViewModels
{
    /// <summary>
    /// Add data source view model.
    /// </summary>
    public class AddDataSourceViewModelDesigner : BindableBase, Interfaces.IAddDataSourceViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddDataSourceViewModelDesigner"/> class.
        /// </summary>
        public AddDataSourceViewModelDesigner()
        {
            // Sample values shown only in the designer; this class has no validation or commands.
            Hostname = "reader-xx-xx-xx.example";
            Nickname = "Desk";
        }


        /// <summary>
        /// The unique network host name or IP address of the data source.
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// An optional, human readable nickname for the data source.
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// The selected data source kind.
        /// </summary>
        public string SelectedDataSourceKind { get; set; }

        /// <summary>
        /// Indicates whether or not the data source should be configured to use TLS/SSL transport security.
        /// </summary>
        public bool UseTLS { get; set; }

        /// <summary>
        /// Indicates whether the view model is in retry state or not.
        /// </summary>
        public bool IsRetrying { get; set; }

        /// <summary>
        /// The confirmation command.
        /// </summary>
        public Prism.Commands.DelegateCommand ConfirmCommand { get; set; }

        /// <summary>
        /// The cancellation command.
        /// </summary>
        public Prism.Commands.DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// The list of registered data source factories.
        /// </summary>
        public IReadOnlyList<IDataSourceFactory> DataSourceFactoryList { get; }
    }
}
