using BrasaZa.Configuration;
using BrasaZa.DataSources.Interfaces;

namespace BrasaZa.Direction.Interfaces
{
    /// <summary>
    ///     Direction specific interface for <see cref="IDataSource" />
    ///     to manage direction configuration along with standard
    /// </summary>
    public interface IDirectionDataSource<T> : IDirectionDataSource
    {
        /// <summary>
        /// Configuration typed by the source's own settings type.
        /// </summary>
        DataSourceConfig<T> Configuration { get; set; }

        /// <summary>
        /// Pushes the current Configuration to the reader.
        /// </summary>
        System.Threading.Tasks.Task ApplyCurrentConfiguration();
    }
}
