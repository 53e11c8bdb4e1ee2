/*
 * Moves a DataSourceConfig profile between the program and a file, using the dialogs service and
 * Newtonsoft JSON. Import asks for a path, reads the whole file and deserialises it; a cancelled
 * dialog gives null. Export offers the profile's name plus .profile as the file name and writes
 * the serialised profile. It does nothing when the save dialog returns an empty path.
 */
using System.IO;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.UI.Infrastructure.Interfaces;
using Newtonsoft.Json;

namespace BrasaZa.OctaneSdk.Wpf
{
    /// <summary>
    /// Imports and exports a profile as a JSON file the user picks.
    /// </summary>
    public class ImportExportManager : IImportExportManager
    {
        private const string FileFilter = "Profile (*.profile)|*.profile|All files (*.*)|*.*";
        private readonly IDialogs _dialogs;

        public ImportExportManager(IDialogs dialogs)
        {
            _dialogs = dialogs;
        }

        public async Task<DataSourceConfig<T>> ImportProfile<T>()
        {
            var path = _dialogs.OpenAndGetFilePath(FileFilter);
            return string.IsNullOrEmpty(path)
                ? null
                : JsonConvert.DeserializeObject<DataSourceConfig<T>>(await File.ReadAllTextAsync(path));
        }

        public void ExportProfile<T>(DataSourceConfig<T> profile)
        {
            var path = _dialogs.OpenDialogAndGetSavePath(profile.Name + ".profile", FileFilter);
            if (!string.IsNullOrEmpty(path))
                File.WriteAllText(path, JsonConvert.SerializeObject(profile));
        }
    }
}
