using System;
using BrasaZa.Wpf.Update.Interfaces;
using Squirrel;

namespace BrasaZa.Wpf.Update
{
    /// <summary>
    /// Factory to create instances of the Squirrel UpdateManager.
    /// 
    /// This exists to allow Squirrel to be mocked, since the Squirrel UpdateManager's methods cannot be mocked.
    /// </summary>
    public class UpdateFactory : IUpdateFactory
    {
        private readonly IUpdateSettings _updateSettings;

        /// <summary>
        /// Creates a new instance of <see cref="UpdateFactory"/> with Unity injection.
        /// </summary>
        /// <param name="updateSettings">UpdateSettings instance containing user's settings.</param>
        public UpdateFactory(IUpdateSettings updateSettings)
        {
            // Fails at construction rather than on the first GetUpdater call.
            _updateSettings = updateSettings ?? throw new ArgumentNullException(nameof(updateSettings));
        }

        /// <summary>
        /// Gets an instance of Squirrel's manual update manager for checking for updates.
        /// </summary>
        /// <returns>A squirrel update manager</returns>
        public IUpdateManager GetUpdater()
        {
            // Each call builds a new manager that the caller owns and must dispose. That is why
            // every caller wraps it in a using block.
            return new UpdateManager(_updateSettings.UpdateChannelPath);
        }
    }
}
