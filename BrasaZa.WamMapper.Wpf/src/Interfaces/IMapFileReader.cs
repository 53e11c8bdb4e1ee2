/*
 * Contract for loading the map file; ValidMap decides whether the configuration view's OK command
 * is enabled.
 */
using System.Threading.Tasks;

namespace BrasaZa.WamMapper.Wpf.Interfaces
{
    public interface IMapFileReader
    {
        Task ReadMapFile();

        bool ValidMap { get; set; }

        bool MapRefreshNeeded { get; set; }

        MapFileData MapFileData { get; set; }
    }
}
