using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.DataSources;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// The profile store is keyed by profile type, reader unique id and, optionally, antenna count.
    /// Calls for the same profile should pass the same antenna count so they address the same
    /// entry.
    /// </summary>
    public interface IOctaneConfigurationManager
    {
        /// <summary>
        /// Retrieves profiles from the ProfileStore.
        /// 
        /// Calling this method with only a profile type will return
        /// all configurations for that type.
        /// 
        /// Calling this method with a profile type, reader type and
        /// unique ID will return all configurations for that type
        /// and reader.
        /// </summary>
        /// <param name="profileType"></param>
        /// <param name="dataSourceModel"></param>
        /// <param name="uniqueId"></param>
        /// <param name="antennaCount"></param>
        /// <returns></returns>
        Task<List<DataSourceConfig<Settings>>> GetProfiles(string profileType, uint dataSourceModel, string uniqueId, uint? antennaCount = null);

        /// <summary>
        /// Removes a profile from the ProfileStore
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <param name="profileType"></param>
        /// <param name="configuration"></param>
        /// <param name="antennaCount"></param>
        void DeleteProfile(string uniqueId, string profileType, DataSourceConfig<Settings> configuration, uint? antennaCount = null);

        /// <summary>
        /// Saves the selected configuration to ProfileStore
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <param name="profileType"></param>
        /// <param name="selectedConfiguration"></param>
        /// <param name="antennaCount"></param>
        Task SaveProfile(string uniqueId, string profileType, DataSourceConfig<Settings> selectedConfiguration, uint? antennaCount = null);

        /// <summary>
        /// Retrieves a profile config from the Profile Store
        /// </summary>
        /// <param name="profileType"></param>
        /// <param name="dataSourceModel"></param>
        /// <param name="uniqueId"></param>
        /// <param name="profileName"></param>
        /// <param name="antennaCount"></param>
        /// <returns></returns>
        Task<DataSourceConfig<Settings>> ReloadProfile(string profileType, uint dataSourceModel, string uniqueId, string profileName, uint? antennaCount = null);

        /// <summary>
        /// Opens a dialog box for a user to import a serialized profile
        /// from file system.
        /// </summary>
        /// <returns></returns>
        Task<DataSourceConfig<Settings>> ImportProfile();

        /// <summary>
        /// Opens a dialog box for a user to export a profile to a
        /// serialized file to the file system
        /// </summary>
        /// <param name="selectedConfiguration"></param>
        /// <returns></returns>
        void ExportProfile(DataSourceConfig<Settings> selectedConfiguration);

        /// <summary>
        /// Saves nickname and network settings to ProfileStore for the reader identified by the uniqueId.
        /// If dataSourceSettings is null, removes this reader from the ProfileStore.
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <param name="dataSourceSettings">A containor of all available settings.  There is a nickname and network settings structure.
        /// These may not be null.  They may be filled with default variables and in that case there are implicate saves and reloading.</param>
        Task SaveDataSourceSettings(string uniqueId,
            DataSourceSettings dataSourceSettings);

        /// <summary>
        /// Loads nickname and network settings from ProfileStore for the reader identified by the uniqueId.
        /// </summary>
        /// <param name="uniqueId"></param>
        Task<DataSourceSettings> LoadDataSourceSettings(string uniqueId);
    }
}
