/*
 * Stores, lists, loads and deletes a reader's custom profiles through StorageManager's locked JSON
 * file access. Each file's folder comes from the reader's UniqueId, the profile type and an
 * optional antenna count, and its name is the profile name plus the configured extension. For
 * example, reader "R1", type "Inventory" and 4 antennas give the folder "R1\Inventory\4" under
 * DataSourceSettingsLocation.
 */
namespace BrasaZa.Configuration
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using BrasaZa.Configuration.Interfaces;

    /// <summary>
    /// The user's profiles, as files "{UniqueId}/{profileType}[/{antennaCount}]/{name}{ProfileExtension}"
    /// beside each reader's settings, so deleting a reader's folder deletes its profiles too.
    /// </summary>
    public class CustomProfileManager : StorageManager, ICustomProfileManager
    {
        private readonly IPresetProfileSettings _profileSettings;

        public CustomProfileManager(IPresetProfileSettings profileSettings)
            : base(profileSettings.DataSourceSettingsLocation)
        {
            _profileSettings = profileSettings;
        }

        public async Task<DataSourceConfig<T>> LoadProfile<T>(string uniqueId, string profileType, string profileName, uint? antennaCount = null)
        {
            var fileName = profileName + _profileSettings.ProfileExtension;
            // TryLoadObject reports false both for a missing file and for one that cannot be read
            // as a profile, so either case ends in FileNotFoundException.
            var (ok, profile) = await TryLoadObject<DataSourceConfig<T>>(ProfileFolder(uniqueId, profileType, antennaCount), fileName).ConfigureAwait(false);
            if (!ok)
            {
                throw new FileNotFoundException("Profile " + profileName + " not found.", fileName);
            }
            return profile;
        }

        public async Task<List<DataSourceConfig<T>>> LoadProfiles<T>(string uniqueId, string profileType, uint? antennaCount)
        {
            // The folder is not empty, so only its own files are read, not those in sub-folders.
            // With a null antenna count, the profiles kept under an antenna count are not listed.
            var profiles = await LoadObjects<DataSourceConfig<T>>(ProfileFolder(uniqueId, profileType, antennaCount), "*" + _profileSettings.ProfileExtension).ConfigureAwait(false);
            // Unreadable files come back as nulls and are left out.
            return profiles.Where(p => p != null).ToList();
        }

        public Task SaveProfile<T>(string uniqueId, string profileType, DataSourceConfig<T> profile, uint? antennaCount)
        {
            // The file name comes from profile.Name. Saving under an existing name overwrites that
            // file, while a renamed profile goes to a new file and the old one stays.
            return SaveObject(ProfileFolder(uniqueId, profileType, antennaCount), profile.Name + _profileSettings.ProfileExtension, profile);
        }

        public void DeleteProfile(string uniqueId, string profileType, string profileName, uint? antennaCount)
        {
            // A missing file is not an error here; the call simply does nothing.
            DeleteObject(ProfileFolder(uniqueId, profileType, antennaCount), profileName + _profileSettings.ProfileExtension);
        }

        private static string ProfileFolder(string uniqueId, string profileType, uint? antennaCount)
        {
            var folder = Path.Combine(uniqueId, profileType);
            // A null antenna count keeps the profiles directly in the type folder. "R1",
            // "Inventory" and no count give "R1\Inventory".
            return antennaCount.HasValue ? Path.Combine(folder, antennaCount.Value.ToString()) : folder;
        }
    }
}
