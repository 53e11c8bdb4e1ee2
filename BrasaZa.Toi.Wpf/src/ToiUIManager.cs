/*
 * Turns user actions on tags of interest into dialogs, manager calls and file writes. Import and
 * Export show file dialogs, treat a cancelled dialog as a silent return, and report any exception
 * through an OK error dialog. Every path that adds a tags-of-interest entry or changes its enabled
 * state goes through UpdateTagsOfInterestLookup, which keeps the enabled lookup in step with the
 * tags-of-interest manager.
 */
using System;
using System.IO;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Toi.Wpf.Interfaces;
using BrasaZa.Toi.Wpf.Properties;
using BrasaZa.UI.Infrastructure.Interfaces;
using Newtonsoft.Json;

namespace BrasaZa.Toi.Wpf
{
    public class ToiUIManager :IToiUIManager
    {
        private readonly IDialogs _dialogs;
        private readonly ITagsOfInterestManager _tagsOfInterestManager;
        private readonly IToiStorageSettings _toiStorageSettings;
        private readonly IEnabledTagOfInterestManager _enabledTagOfInterestManager;
        private readonly IToiSettings _toiSettings;

        public ToiUIManager(IDialogs dialogs, ITagsOfInterestManager tagsOfInterestManager, IToiStorageSettings toiStorageSettings, IEnabledTagOfInterestManager enabledTagOfInterestManager, IToiSettings toiSettings)
        {
            _dialogs = dialogs;
            _tagsOfInterestManager = tagsOfInterestManager;
            _toiStorageSettings = toiStorageSettings;
            _enabledTagOfInterestManager = enabledTagOfInterestManager;
            _toiSettings = toiSettings;
        }

        public async void Import()
        {
            try
            {
                var filenames = _dialogs.OpenAndGetFilePaths(
                    string.Format(Resources.FileDialog_ToiFilter, _toiStorageSettings.ToiFileExtension));
                // A null result means the dialog was cancelled, so nothing is imported.
                if (filenames == null)
                    return;

                // Files are added one at a time, in order. An exception stops the remaining files,
                // but the ones already added stay.
                foreach (var filename in filenames)
                {
                    var tagsOfInterest = await _tagsOfInterestManager.AddToiFile(filename);
                    _enabledTagOfInterestManager.UpdateTagsOfInterestLookup(tagsOfInterest);
                }
            }
            catch (Exception e)
            {
                // The method is async void, so errors are caught here and shown rather than left
                // to escape to the caller.
                _dialogs.ShowOkError(e.Message);
            }
        }

        public async void Export(InternalTagsOfInterest internalTagsOfInterest)
        {
            try
            {
                var tagsOfInterest = internalTagsOfInterest.TagsOfInterest;
                // The export version is set on the object before it is serialized, so the written
                // JSON carries it.
                tagsOfInterest.Version = _toiSettings.ToiExportDefaultVersion;
                var filename = _dialogs.OpenDialogAndGetSavePath($"{tagsOfInterest.Name}{_toiStorageSettings.ToiFileExtension}", string.Format(Resources.FileDialog_ToiFilter, _toiStorageSettings.ToiFileExtension));
                // A null, empty or whitespace path is treated as a cancelled save.
                if (string.IsNullOrWhiteSpace(filename))
                    return;

                // StreamWriter creates the chosen file or overwrites an existing one, and the
                // using block flushes and closes it after the write.
                using (var file = new StreamWriter(filename))
                {
                    var content = JsonConvert.SerializeObject(tagsOfInterest, Formatting.Indented);
                    await file.WriteAsync(content);
                }
            }
            catch (Exception e)
            {
                _dialogs.ShowOkError(e.Message);
            }            
        }

        public void Delete(InternalTagsOfInterest tagsOfInterest)
        {
            // IsEnabled is cleared before the lookup update, so the lookup sees the entry as
            // disabled before the file is removed. This method has no catch, so its exceptions
            // reach the caller.
            tagsOfInterest.IsEnabled = false;
            _enabledTagOfInterestManager.UpdateTagsOfInterestLookup(tagsOfInterest);
            _tagsOfInterestManager.RemoveToiFile(tagsOfInterest);
        }

        public void TagsOfInterestEnabled(InternalTagsOfInterest tagsOfInterest)
        {
            try
            {
                // The lookup is updated from the entry's current IsEnabled value. Failures are
                // shown in a dialog rather than rethrown.
                _enabledTagOfInterestManager.UpdateTagsOfInterestLookup(tagsOfInterest);
            }
            catch (Exception e)
            {
                _dialogs.ShowOkError(e.Message);
            }
        }
    }
}
