namespace BrasaZa.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// Keeps objects as JSON files in sub-folders of a root folder.
    /// </summary>
    public abstract class StorageManager
    {
        private readonly string _rootLocation;
        /// <summary>
        /// One file operation at a time, so concurrent first loads do not write the same file at
        /// once.
        /// </summary>
        private readonly SemaphoreSlim _fileLock = new SemaphoreSlim(1, 1);

        protected StorageManager(string rootLocation)
        {
            _rootLocation = rootLocation ?? throw new ArgumentNullException(nameof(rootLocation));
        }

        /// <summary>
        /// Writes the file before returning when no other file operation runs, so a save begun by
        /// a shutdown handler that cannot await it (TagsOfInterestManager) is done before exit.
        /// </summary>
        protected async Task SaveObject<T>(string subFolder, string fileName, T obj)
        {
            var folder = Path.Combine(_rootLocation, subFolder);
            await _fileLock.WaitAsync().ConfigureAwait(false);
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, fileName), JsonConvert.SerializeObject(obj, Formatting.Indented));
            }
            finally
            {
                _fileLock.Release();
            }
        }

        /// <summary>
        /// False when the file is missing or cannot be read as T.
        /// </summary>
        protected async Task<(bool, T)> TryLoadObject<T>(string subFolder, string fileName)
        {
            var path = Path.Combine(_rootLocation, subFolder, fileName);
            await _fileLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (!File.Exists(path))
                {
                    return (false, default(T));
                }
                var obj = JsonConvert.DeserializeObject<T>(await File.ReadAllTextAsync(path).ConfigureAwait(false));
                return (obj != null, obj);
            }
            catch (Exception)
            {
                return (false, default(T));
            }
            finally
            {
                _fileLock.Release();
            }
        }

        /// <summary>
        /// Loads the files matching the name or pattern in the sub-folder; an empty sub-folder
        /// searches the root and every folder below it. A file that cannot be read gives a null.
        /// </summary>
        protected async Task<List<T>> LoadObjects<T>(string subFolder, string fileNameOrPattern)
        {
            var folder = Path.Combine(_rootLocation, subFolder);
            var objects = new List<T>();
            if (!Directory.Exists(folder))
            {
                return objects;
            }

            var searchOption = string.IsNullOrEmpty(subFolder) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (var path in Directory.GetFiles(folder, fileNameOrPattern, searchOption))
            {
                var (ok, obj) = await TryLoadObject<T>(string.Empty, path).ConfigureAwait(false);
                objects.Add(ok ? obj : default(T));
            }
            return objects;
        }

        protected void DeleteObject(string subFolder, string fileName)
        {
            var path = Path.Combine(_rootLocation, subFolder, fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes the sub-folder with everything in it.
        /// </summary>
        protected void DeleteDirectory(string subFolder)
        {
            var folder = Path.Combine(_rootLocation, subFolder);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
