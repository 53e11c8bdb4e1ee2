namespace BrasaZa.UI.Infrastructure.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MahApps.Metro.Controls.Dialogs;

    /// <summary>
    /// File, folder and message dialogs for view models; the filters are file dialog filter strings.
    /// </summary>
    public interface IDialogs
    {
        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        string OpenAndGetFilePath(string filter);

        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        IEnumerable<string> OpenAndGetFilePaths(string filter);

        /// <summary>
        /// Empty when the user cancels.
        /// </summary>
        string OpenDialogAndGetSavePath(string defaultFileName, string filter);

        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        string SelectFolder(string initialPath);

        void ShowOkError(string message);

        /// <summary>
        /// The context is the calling view model, whose view registered it for dialogs.
        /// </summary>
        Task<MessageDialogResult> ShowMetroDialogAffirmativeAndNegativeAsync(object context, string title, string message,
            string affirmativeText, string negativeText);
    }
}
