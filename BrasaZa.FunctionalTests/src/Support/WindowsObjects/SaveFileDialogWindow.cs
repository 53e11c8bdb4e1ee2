/*
 * Wraps a save dialog window for tests; its control properties repeat their lookup on every access
 * rather than caching it.
 */
using TestStack.White.UIItems;
using TestStack.White.UIItems.WindowItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    public class SaveFileDialogWindow : WindowObject
    {
        public SaveFileDialogWindow(Window window) : base(window)
        {
            // Kept here as well as passed to the base class.
            Window = window;
        }

        public Window Window { get; }

        public Button CancelButton => Button("Cancel");
        public Button SaveButton => Button("Save");
        public TextBox Filename => TextBox("1001");
    }
}
