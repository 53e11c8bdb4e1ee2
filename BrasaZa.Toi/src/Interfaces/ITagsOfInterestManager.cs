/*
 * Keeps the known tag lists: imports a file as a new list, removes one, and loads or saves them
 * all through storage.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BrasaZa.Toi.Interfaces
{
    public interface ITagsOfInterestManager
    {
        Task<InternalTagsOfInterest> AddToiFile(string path);

        Task LoadKnownTois();

        Task SaveKnownTois();

        ReadOnlyObservableCollection<InternalTagsOfInterest> TagsOfInterestCollection { get; }
        void RemoveToiFile(InternalTagsOfInterest tagsOfInterest);
    }
}
