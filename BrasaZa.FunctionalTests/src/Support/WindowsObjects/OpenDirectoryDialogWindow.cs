/*
 * Wraps a folder picker dialog, giving tests its select button, found by automation id, and its
 * folder path text box, found through the base TextBox lookup.
 */
using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.WindowItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    public class OpenDirectoryDialogWindow : WindowObject
    {
        public OpenDirectoryDialogWindow(Window window) : base(window)
        {
        }

        public Button SelectFolder => Button(SearchCriteria.ByAutomationId("1"));
        public TextBox FolderPaths => TextBox("1152");
    }
}
