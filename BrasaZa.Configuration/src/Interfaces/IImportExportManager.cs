namespace BrasaZa.Configuration.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// Imports a profile from, and exports one to, a file the user picks.
    /// </summary>
    public interface IImportExportManager
    {
        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        Task<DataSourceConfig<T>> ImportProfile<T>();

        void ExportProfile<T>(DataSourceConfig<T> profile);
    }
}
