/*
 * Stands between callers that work with SDK Settings profiles and stores that keep profiles as
 * OctaneConfigurationString, converting with ToRealConfiguration on the way out and
 * ToIntermediateConfiguration on the way in. Preset profiles come from the preset manager. User
 * profiles come from the custom manager, keyed by reader id, profile type and optional antenna
 * count. A profile named Default is special: its user copy is seeded from the preset and takes the
 * preset's place. Data source settings and import/export calls pass straight through.
 */
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrasaZa.OctaneSdk
{
    public class OctaneConfigurationManager : IOctaneConfigurationManager
    {
        private readonly IDataSourceSettingsManager _dataSourceSettingsManager;
        private readonly ICustomProfileManager _customProfileManager;
        private readonly IPresetProfileManager _presetProfileManager;
        private readonly IImportExportManager _importExportManager;

        public OctaneConfigurationManager(
            ICustomProfileManager customProfileManager,
            IPresetProfileManager presetProfileManager,
            IDataSourceSettingsManager dataSourceSettingsManager,
            IImportExportManager importExportManager)
        {
            // Unlike the other three dependencies, this one is not null-checked, so a null shows
            // up only when data source settings are saved or loaded.
            _dataSourceSettingsManager = dataSourceSettingsManager;
            _customProfileManager = customProfileManager ?? throw new ArgumentNullException(nameof(customProfileManager));
            _presetProfileManager = presetProfileManager ?? throw new ArgumentNullException(nameof(presetProfileManager));
            _importExportManager = importExportManager ?? throw new ArgumentNullException(nameof(importExportManager));
        }

        public async Task<List<DataSourceConfig<Impinj.OctaneSdk.Settings>>> GetProfiles(string profileType, uint dataSourceModel, string uniqueId, uint? antennaCount = null)
        {
            // Empty or whitespace-only values also throw ArgumentNullException, not only null.
            if (string.IsNullOrWhiteSpace(profileType)) { throw new ArgumentNullException(nameof(profileType)); }
            if (string.IsNullOrWhiteSpace(uniqueId)) { throw new ArgumentNullException(nameof(uniqueId)); }

            var defaultProfiles = await _presetProfileManager.GetAvailableConfigurations<OctaneConfigurationString>(profileType, dataSourceModel, antennaCount);
            var currentDefaultConfig = defaultProfiles.FirstOrDefault(p => p.Name == "Default");
            if (currentDefaultConfig != null)
            {
                //make sure default exists
                try
                {
                    // The loaded profile is discarded, because the call only tests whether a user
                    // copy of Default exists. Only FileNotFoundException leads to seeding it from
                    // the preset; other errors propagate.
                    await _customProfileManager.LoadProfile<OctaneConfigurationString>(uniqueId, profileType, "Default", antennaCount);
                }
                catch (System.IO.FileNotFoundException)
                {
                    await _customProfileManager.SaveProfile<OctaneConfigurationString>(uniqueId, profileType, currentDefaultConfig, antennaCount);
                }

                // The preset Default is dropped so that Default appears once, as the user copy
                // loaded below, which may have been edited since it was seeded.
                var index = defaultProfiles.IndexOf(currentDefaultConfig);
                defaultProfiles.RemoveAt(index);
            }

            var customProfiles = await _customProfileManager.LoadProfiles<OctaneConfigurationString>(uniqueId, profileType, antennaCount);
            defaultProfiles.AddRange(customProfiles);

            // Presets and user profiles are converted and sorted by name; OrderBy is stable, so
            // two profiles with the same name keep preset-before-custom order.
            return defaultProfiles.Select(p => p.ToRealConfiguration()).OrderBy(p=>p.Name).ToList();
        }

        public void DeleteProfile(string uniqueId, string profileType, DataSourceConfig<Impinj.OctaneSdk.Settings> configuration, uint? antennaCount = null)
        {
            // Only the configuration's Name is used to pick the profile to delete.
            _customProfileManager.DeleteProfile(uniqueId, profileType, configuration.Name, antennaCount);
        }

        public async Task<DataSourceConfig<Impinj.OctaneSdk.Settings>> ReloadProfile(string profileType, uint dataSourceModel, string uniqueId, string profileName, uint? antennaCount = null)
        {
            //Try to load preset profile first. If fails, try to load custom profile
            var presetProfile = await _presetProfileManager.GetConfiguration<OctaneConfigurationString>(profileType, dataSourceModel, profileName, antennaCount);

            // If found and not Default then return otherwise, try to load custom profile
            if (presetProfile != null && profileName != "Default") { return presetProfile.ToRealConfiguration(); }

            // Reached for Default or for a name with no preset. The exception filter lets
            // FileNotFoundException escape only when the name is Default and no preset Default
            // exists, which also ends the recursion below.
            try
            {
                var loadedCustomProfile = await _customProfileManager.LoadProfile<OctaneConfigurationString>(uniqueId, profileType, profileName, antennaCount: antennaCount);
                return loadedCustomProfile?.ToRealConfiguration();
            }
            catch (System.IO.FileNotFoundException) when (presetProfile != null || profileName != "Default")
            {
                //custom profile not found, fall back to the preset or the Default profile
                if (presetProfile == null)
                {
                    // Example: profile X has no preset and no user file, so Default is reloaded,
                    // returning the user Default, else the preset Default, else throwing.
                    return await ReloadProfile(profileType, dataSourceModel, uniqueId, "Default", antennaCount);
                }

                return presetProfile.ToRealConfiguration();
            }
        }

        public Task SaveDataSourceSettings(string uniqueId, DataSourceSettings dataSourceSettings)
        {
            return _dataSourceSettingsManager.SaveSettings(uniqueId, dataSourceSettings);
        }

        public Task<DataSourceSettings> LoadDataSourceSettings(string uniqueId)
        {
            return _dataSourceSettingsManager.LoadSettings(uniqueId);
        }

        public Task SaveProfile(string uniqueId, string profileType, DataSourceConfig<Impinj.OctaneSdk.Settings> selectedConfiguration, uint? antennaCount = null)
        {
            var convertedTo = selectedConfiguration.ToIntermediateConfiguration();
            return _customProfileManager.SaveProfile(uniqueId, profileType, convertedTo, antennaCount);
        }

        public async Task<DataSourceConfig<Impinj.OctaneSdk.Settings>> ImportProfile()
        {
            var importedProfile = await _importExportManager.ImportProfile<OctaneConfigurationString>();
            return importedProfile?.ToRealConfiguration();
        }

        public void ExportProfile(DataSourceConfig<Impinj.OctaneSdk.Settings> selectedConfiguration)
        {
            var convertedProfile = selectedConfiguration.ToIntermediateConfiguration();
            _importExportManager.ExportProfile(convertedProfile);
        }
    }

}
