/*
 * Declares the contract for a diagnostic settings view model. It exposes a configuration and data
 * source to edit, start and stop commands for an Rdd/Fdd capture alongside a running flag, folder
 * selection with a file prefix, save and cancel, and a GPO toggle command.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Impinj.OctaneSdk;

using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;

using Prism.Commands;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces
{
    public interface IOctaneSdkDiagnosticConfigurationViewModel
    {
        #region Properties

        string Title { get; }

        DelegateCommand StartRddFddCaptureCommand { get; }

        DelegateCommand StopRddFddCaptureCommand { get; }

        DelegateCommand SelectFolderCommand { get; }

        DelegateCommand SaveCommand { get; }

        DelegateCommand CancelCommand { get; }

        DiagnosticConfiguration DiagnosticConfiguration { get; set; }

        IDiagnosticDataSource SelectedOctaneSdkDataSource { get; set; }

        /// <summary>
        /// Settable, so the implementation or the view can track whether a capture is in progress.
        /// </summary>
        bool IsRunning { get; set; }

        string Prefix { get; set; }

        #endregion

        #region Delegate Commands

        /// <summary>
        /// Takes a nullable int, so the view may pass a GPO number or none.
        /// </summary>
        DelegateCommand<int?> GpoToggledCommand { get; }

        #endregion
    }
}
