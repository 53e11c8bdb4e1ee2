/*
 * Wraps a native message box, keeping the window it was built from in ThisWindow and exposing its
 * OK button and its text label.
 */
using TestStack.White.UIItems;
using TestStack.White.UIItems.WindowItems;

namespace BrasaZa.FunctionalTests.Support.WindowsObjects
{
    public class Win32MessageBox : WindowObject
    {
        public Win32MessageBox(Window window) : base(window)
        {
            ThisWindow = window;
        }

        public Window ThisWindow { get; }
        public Button OkButton => Button("OK");
        public Label Content => Label("65535"); 
    }

}
