using Prism.Commands;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Models;
using BrasaZa.Wpf.Update.ViewModels.Interfaces;
using System;

namespace BrasaZa.Wpf.Update.ViewModels
{
    /// <summary>
    /// Design-time data for the Update Settings view.
    /// </summary>
    class UpdateSettingsViewModelDesigner : IUpdateSettingsViewModel
    {
        /// <summary>
        /// Initialize new instance of UpdateSettingsViewModelDesigner
        /// </summary>
        public UpdateSettingsViewModelDesigner()
        {
            // Supplies settings with PromptForUpdates true. EnableAutomaticUpdates is not derived
            // from them and stays false.
            UpdateSettings = new UpdateSettingsDesigner();
        }

        public DelegateCommand CheckForUpdateCommand { get; }

        public IUpdateSettings UpdateSettings { get; }

        public bool IsInstalledApp { get; }

        /// <summary>
        /// The command to run when automatic updates is checked / unchecked.
        /// </summary>
        public DelegateCommand<bool?> AutomaticUpdatesSetCommand { get; set; }

        /// <summary>
        /// Whether or not automatic updates are enabled.
        /// </summary>
        public bool EnableAutomaticUpdates { get; }
        
        private class UpdateSettingsDesigner : IUpdateSettings
        {
            public UpdateChannelType UpdateChannel { get; set; }
            public bool PromptForUpdates { get; set; } = true;
            /// <summary>
            /// Get-only and never assigned, so it is always null here.
            /// </summary>
            public string UpdateChannelPath { get; }
            public DateTime LastUpdateCheck { get; set; }
        }
    }
}
