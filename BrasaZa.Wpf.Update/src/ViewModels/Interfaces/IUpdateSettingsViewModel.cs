/*
 * Internal view-model contract for update settings, with a manual check command.
 */
using Prism.Commands;

namespace BrasaZa.Wpf.Update.ViewModels.Interfaces
{
    internal interface IUpdateSettingsViewModel
    {
        DelegateCommand CheckForUpdateCommand { get; }
        bool IsInstalledApp { get; }
        /// <summary>
        /// The parameter is bool?, so null may arrive besides true and false.
        /// </summary>
        DelegateCommand<bool?> AutomaticUpdatesSetCommand { get; set; }
        bool EnableAutomaticUpdates { get; }
    }
}
