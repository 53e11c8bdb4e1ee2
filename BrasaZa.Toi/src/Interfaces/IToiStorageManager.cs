/*
 * Persists tag lists in bulk, reads back every stored list, and deletes one list's stored copy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrasaZa.Toi.Interfaces
{
    public interface IToiStorageManager
    {
        Task SaveTagsofInterests(IEnumerable<InternalTagsOfInterest> tagsOfInterest);
        Task<List<InternalTagsOfInterest>> LoadTagsOfInterests();
        void DeleteTagsOfInterest(InternalTagsOfInterest tagsOfInterest);
    }
}
