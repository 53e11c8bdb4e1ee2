namespace BrasaZa.Configuration.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// The user's own profiles, kept per reader UniqueId, profile type and antenna count.
    /// </summary>
    public interface ICustomProfileManager
    {
        /// <summary>
        /// Throws FileNotFoundException when no such profile is stored.
        /// </summary>
        Task<DataSourceConfig<T>> LoadProfile<T>(string uniqueId, string profileType, string profileName, uint? antennaCount = null);

        Task<List<DataSourceConfig<T>>> LoadProfiles<T>(string uniqueId, string profileType, uint? antennaCount);

        /// <summary>
        /// Stored under the profile's name; a profile of the same name is replaced.
        /// </summary>
        Task SaveProfile<T>(string uniqueId, string profileType, DataSourceConfig<T> profile, uint? antennaCount);

        void DeleteProfile(string uniqueId, string profileType, string profileName, uint? antennaCount);
    }
}
