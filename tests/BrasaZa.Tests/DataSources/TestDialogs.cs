using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.UI.Infrastructure.Interfaces;
using MahApps.Metro.Controls.Dialogs;

namespace BrasaZa.Tests.DataSources
{
    /// <summary>
    /// The dialogs as a user answers them: the file picked (to open or to save as) is FilePath, a
    /// question gets Answer; every question's title and every error shown are kept.
    /// </summary>
    internal class TestDialogs : IDialogs
    {
        public string FilePath { get; set; }

        public MessageDialogResult Answer { get; set; } = MessageDialogResult.Affirmative;

        public List<string> Shown { get; } = new List<string>();

        public string OpenAndGetFilePath(string filter) => FilePath;

        public IEnumerable<string> OpenAndGetFilePaths(string filter) => FilePath == null ? null : new[] { FilePath };

        public string OpenDialogAndGetSavePath(string defaultFileName, string filter) => FilePath ?? "";

        public string SelectFolder(string initialPath) => FilePath;

        public void ShowOkError(string message)
        {
            lock (Shown) Shown.Add(message);
        }

        public Task<MessageDialogResult> ShowMetroDialogAffirmativeAndNegativeAsync(object context, string title, string message,
            string affirmativeText, string negativeText)
        {
            lock (Shown) Shown.Add(title);
            return Task.FromResult(Answer);
        }
    }
}
