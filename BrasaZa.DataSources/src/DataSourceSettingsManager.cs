namespace BrasaZa.DataSources
{
    using System.Collections.Generic;
    using BrasaZa.Configuration;
    using BrasaZa.DataSources.Interfaces;
    using System.Threading.Tasks;

    /// <summary>
    /// Manage the settings for DataSources
    /// </summary>
    public class DataSourceSettingsManager : StorageManager, IDataSourceSettingsManager
    {
        private readonly IDataSourceStorageSettings _dataSourceStorageSettings;

        public DataSourceSettingsManager(IDataSourceStorageSettings dataSourceStorageSettings)
        : base(dataSourceStorageSettings.DataSourceSettingsLocation)
        {
            _dataSourceStorageSettings = dataSourceStorageSettings;
        }

        public async Task<DataSourceSettings> LoadSettings(string uniqueId)
        {
            // Each source's settings live under a folder named by its UniqueId.
            var (ok, dataSourceSettings) = await TryLoadObject<DataSourceSettings>(
                                                                       uniqueId,
                                                                       _dataSourceStorageSettings.DataSourceSettingsFilename)
                                                                   .ConfigureAwait(false);
            if (ok)
            {
                return dataSourceSettings;
            }

            // Missing or unreadable settings are replaced with defaults and written back, so the
            // next load finds a file.
            var newDataSourceSettings = new DataSourceSettings
            {
                Version = _dataSourceStorageSettings.DataSourceSettingsDefaultVersion
            };

            await SaveSettings(uniqueId, newDataSourceSettings);

            return newDataSourceSettings;
        }

        public Task SaveSettings(string uniqueId, DataSourceSettings dataSourceSettings)
        {
            return SaveObject(
                uniqueId,
                _dataSourceStorageSettings.DataSourceSettingsFilename,
                dataSourceSettings);
        }

        public void DeleteSettings(string uniqueId)
        {
            // Removes the whole UniqueId folder, not just the settings file.
            DeleteDirectory(uniqueId);
        }

        /// <summary>
        /// Load all settings
        /// </summary>
        /// <returns>
        /// All settings.  
        /// </returns>
        /// <remarks>
        /// No harm keeping this an async operation - all places it is used, there is async involved anyway.  The result
        /// allows nulls, indicating an error was encountered.  Caller should check for a null.
        /// </remarks>
        public Task<List<DataSourceSettings>> LoadAllSettings()
        {
            // An empty subfolder means every source's folder under the settings location is read.
            return LoadObjects<DataSourceSettings>(
                string.Empty,
                _dataSourceStorageSettings.DataSourceSettingsFilename);
        }
    }
}
