/*
 * Stores each tag list as its own file in the configured folder, named after the list plus the
 * configured extension, and reads back every file with that extension.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.Toi.Interfaces;
using Newtonsoft.Json;

namespace BrasaZa.Toi
{
    public class ToiStorageManager : StorageManager, IToiStorageManager
    {
        private readonly IToiStorageSettings _toiStorageSettings;

        public ToiStorageManager(IToiStorageSettings toiStorageSettings) : base(toiStorageSettings.ToiStorageLocation)
        {
            _toiStorageSettings = toiStorageSettings;
        }

        public async Task SaveTagsofInterests(IEnumerable<InternalTagsOfInterest> tagsOfInterest)
        {
            foreach (InternalTagsOfInterest toi in tagsOfInterest)
            {
                // Files are written one at a time, each awaited before the next starts.
                await SaveObject(string.Empty, toi.TagsOfInterest.Name + _toiStorageSettings.ToiFileExtension, toi);
            }
        }

        public Task<List<InternalTagsOfInterest>> LoadTagsOfInterests()
        {
            return LoadObjects<InternalTagsOfInterest>(string.Empty, "*" + _toiStorageSettings.ToiFileExtension);
        }

        public void DeleteTagsOfInterest(InternalTagsOfInterest tagsOfInterest)
        {
            // Only the name matters here, so the list's tags and state play no part in which file
            // is deleted.
            DeleteObject(string.Empty, tagsOfInterest.TagsOfInterest.Name + _toiStorageSettings.ToiFileExtension);
        }
    }
}
