/*
 * Declares the contract for a regulatory view model. It exposes regulatory settings with start and
 * stop commands, engineering credentials with a command and flag that enable engineering mode, and
 * the regulatory data source the commands work against.
 */
using System.ComponentModel.DataAnnotations;

using Impinj.OctaneSdk;

using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;

using Prism.Commands;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces
{
    public interface IOctaneSdkRegulatoryConfigurationViewModel
    {
        #region Properties

        string Title { get; }

        RegulatorySettings RegulatorySettings { get; set; }

        DelegateCommand StartCommand { get; }

        DelegateCommand StopCommand { get; }

        EngineeringCredentials EngineeringCredentials { get; set; }

        DelegateCommand EnableEngineeringModeCommand { get; }

        /// <summary>
        /// Settable alongside the enabling command, so the implementation can record the mode
        /// change.
        /// </summary>
        bool EngineeringModeEnabled { get; set; }

        IOctaneRegulatoryDataSource SelectedDataSource { get; set; }

        #endregion

    }
}
