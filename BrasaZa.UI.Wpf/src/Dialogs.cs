/*
 * Implements the dialog service with the standard WPF file and folder dialogs, a message box and
 * the MahApps dialog coordinator. Each method creates a new dialog and shows it modally. A cancel
 * maps to null for open and folder picks, and to an empty string for the save path;
 * ImportExportManager tests both with IsNullOrEmpty.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using BrasaZa.UI.Infrastructure.Interfaces;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;

namespace BrasaZa.UI.Wpf
{
    /// <summary>
    /// The file, folder and message dialogs of the program.
    /// </summary>
    public class Dialogs : IDialogs
    {
        public string OpenAndGetFilePath(string filter)
        {
            var dialog = new OpenFileDialog { Filter = filter };
            // ShowDialog returns a nullable bool, so comparing it with true treats both false and
            // null as a cancel.
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public IEnumerable<string> OpenAndGetFilePaths(string filter)
        {
            var dialog = new OpenFileDialog { Filter = filter, Multiselect = true };
            return dialog.ShowDialog() == true ? dialog.FileNames : null;
        }

        public string OpenDialogAndGetSavePath(string defaultFileName, string filter)
        {
            var dialog = new SaveFileDialog { FileName = defaultFileName, Filter = filter };
            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }

        public string SelectFolder(string initialPath)
        {
            var dialog = new OpenFolderDialog { InitialDirectory = initialPath };
            return dialog.ShowDialog() == true ? dialog.FolderName : null;
        }

        public void ShowOkError(string message)
        {
            MessageBox.Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public Task<MessageDialogResult> ShowMetroDialogAffirmativeAndNegativeAsync(object context, string title, string message,
            string affirmativeText, string negativeText)
        {
            // The message dialog appears in the window whose view registered this context with the
            // dialog coordinator; the result tells which of the two buttons was pressed.
            return DialogCoordinator.Instance.ShowMessageAsync(context, title, message, MessageDialogStyle.AffirmativeAndNegative,
                new MetroDialogSettings { AffirmativeButtonText = affirmativeText, NegativeButtonText = negativeText });
        }
    }
}
