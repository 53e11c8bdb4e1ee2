/*
 * Describes the map configuration state: map file path, load and save flags, and observable tag
 * types that LoadFile and SaveFile read and persist.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BrasaZa.WamMapper.Configuration;

namespace BrasaZa.WamMapper.Configuration.Interfaces
{
    public interface IMapConfigDecorator
    {
        string MapPath { get; set; }

        bool FileLoaded { get; set; }

        bool MapFileExists { get; set; }

        bool SaveNeeded { get; set; }

        ObservableCollection<TagType> TagTypes { get; set; }

        Task LoadFile();

        Task SaveFile();

    }
}
