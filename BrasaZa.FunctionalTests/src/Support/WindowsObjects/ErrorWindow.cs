/*
 * Wraps an error window for tests, exposing its OK button and its WPF label through lookups from
 * the WindowObject base.
 */
using TestStack.White.UIItems;
using TestStack.White.UIItems.WindowItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    public class ErrorWindow : WindowObject
    {
        public ErrorWindow(Window window) : base(window)
        {
        }

        public Button OkButton => Button("OK");
        public WPFLabel Content => WpfLabel(string.Empty);
    }
}
