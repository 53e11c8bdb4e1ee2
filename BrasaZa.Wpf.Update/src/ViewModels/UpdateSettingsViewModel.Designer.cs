using Prism.Commands;
using Prism.Events;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Models;
using BrasaZa.Wpf.Update.ViewModels.Interfaces;
using Prism.Mvvm;
using System;

namespace BrasaZa.Wpf.Update.ViewModels
{
    /// <summary>
    /// View Model for the Update Settings view 
    /// </summary>
    public class UpdateSettingsViewModel : BindableBase, IUpdateSettingsViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IUpdateSettings _updateSettings;
        private readonly IUpdater _updater;
        private readonly IAutoUpdateChecker _autoUpdateChecker;

        /// <summary>
        /// Initialize new instance of UpdateSettingsViewModel
        /// </summary>
        public UpdateSettingsViewModel(IEventAggregator eventAggregator, IUpdateSettings updateSettings, IUpdater updater, IAutoUpdateChecker autoUpdateChecker)
        {
            _eventAggregator = eventAggregator;
            _updateSettings = updateSettings;
            _updater = updater;
            _autoUpdateChecker = autoUpdateChecker;

            CheckForUpdateCommand = new DelegateCommand(CheckForUpdate);
            IsInstalledApp = _updater.IsInstalledApp();

            AutomaticUpdatesSetCommand = new DelegateCommand<bool?>(AutomaticUpdatesSet);
        }

        /// <summary>
        /// Handles the ICommand CheckForUpdates
        /// </summary>
        public DelegateCommand CheckForUpdateCommand { get; }

        /// <summary>
        /// Asynchronous call to Check for new version of the software.
        /// </summary>
        private async void CheckForUpdate()
        {
            try
            {
                var releaseInfo = await _updater.CheckForUpdate();
                _eventAggregator.GetEvent<Events.UpdateNotificationEvent>().Publish(releaseInfo);
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<Events.UpdateExceptionEvent>().Publish(e);
            }
        }

        /// <summary>
        /// The command to run when automatic updates is checked / unchecked.
        /// </summary>
        public DelegateCommand<bool?> AutomaticUpdatesSetCommand { get; set; }

        /// <summary>
        /// Whether or not automatic updates are enabled.
        /// </summary>
        public bool EnableAutomaticUpdates
        {
            get { return _updateSettings.PromptForUpdates; }
            private set
            {
                _updateSettings.PromptForUpdates = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Turns the automatic updates on or off.
        /// </summary>
        private void AutomaticUpdatesSet(bool? enableAutoUpdates)
        {
            if (!enableAutoUpdates.HasValue)
            {
                return;
            }

            EnableAutomaticUpdates = enableAutoUpdates.Value;
        }

        public bool IsInstalledApp { get; }
    }
}
