using System.Threading.Tasks;
using BrasaZa.Wpf.Update.Events;
using BrasaZa.Wpf.Update.Interfaces;
using Prism.Events;

namespace BrasaZa.Wpf.Update
{
    /// <summary>
    /// Helper logic for scheduled update checks
    /// </summary>
    public class AutoUpdateChecker : IAutoUpdateChecker
    {
        private readonly IUpdater _updater;
        private readonly IUpdateSettings _updateSettings;
        private readonly IEventAggregator _eventAggregator;

        public AutoUpdateChecker(IUpdater updater, IUpdateSettings updateSettings, IEventAggregator eventAggregator)
        {
            _updater = updater;
            _updateSettings = updateSettings;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Checks for updates for the currently running project and publishes any release found.
        /// </summary>
        /// <returns>A promise that resolves when the update check is complete.</returns>
        public async Task CheckForScheduledUpdate()
        {
            // The network check runs only for a Squirrel-installed copy whose user has not turned
            // prompts off. Both conditions are tested before any I/O.
            if (_updater.IsInstalledApp() && _updateSettings.PromptForUpdates)
            {
                var releaseInfo = await _updater.CheckForUpdate().ConfigureAwait(false);

                // A null result means no release is waiting, so subscribers only hear about real
                // updates.
                if (releaseInfo != null)
                {
                    _eventAggregator.GetEvent<UpdateNotificationEvent>().Publish(releaseInfo);
                }
            }
        }
    }
}
