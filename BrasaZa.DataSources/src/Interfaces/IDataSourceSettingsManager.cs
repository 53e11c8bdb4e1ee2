/*
 * Storage contract for per-source settings keyed by UniqueId; the shown implementation creates and
 * saves default settings when loading finds none.
 */
namespace BrasaZa.DataSources.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IDataSourceSettingsManager
    {
        Task<DataSourceSettings> LoadSettings(string uniqueId);

        Task SaveSettings(string uniqueId, DataSourceSettings showcaseSourceSettings);

        void DeleteSettings(string uniqueId);

        Task<List<DataSourceSettings>> LoadAllSettings();
    }
}
