/*
 * Extends a location data source with a typed DataSourceConfig and an asynchronous step that
 * applies it.
 */
using System.Threading.Tasks;
using BrasaZa.Configuration;

namespace BrasaZa.Location.Interfaces
{
    public interface ILocationDataSource<T> : ILocationDataSource
    {
        DataSourceConfig<T> Configuration { get; set; }
        Task ApplyCurrentConfiguration();
    }
}
