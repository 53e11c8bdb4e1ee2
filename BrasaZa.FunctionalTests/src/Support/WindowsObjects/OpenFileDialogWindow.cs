/*
 * Wraps a file open dialog so tests can press Cancel or Open by button text and can reach the file
 * name and file type combo boxes through fixed ids.
 */
using TestStack.White.UIItems;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.WindowItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    public class OpenFileDialogWindow : WindowObject
    {
        public OpenFileDialogWindow(Window window) : base(window)
        {
        }

        public Button CancelButton => Button("Cancel");
        public Button OpenButton => Button("Open");
        public ComboBox FilePaths => ComboBox("1148");
        public ComboBox FileTypeFilter => ComboBox("1136");
    }
}
