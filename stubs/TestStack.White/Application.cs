// Stand-in for TestStack.White's Application (the UI automation library, which no registry serves): the members the
// functional tests (BrasaZa.FunctionalTests) call. It starts the program and finds its top-level windows through System.Windows.Automation.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Automation;
using TestStack.White.UIItems.WindowItems;

namespace TestStack.White
{
    public class Application : IDisposable
    {
        private readonly Process _process;

        private Application(Process process)
        {
            _process = process;
        }

        public static Application Launch(string executable)
        {
            return new Application(Process.Start(new ProcessStartInfo(executable) { WorkingDirectory = Path.GetDirectoryName(executable) }));
        }

        /// <summary>The program's top-level windows, as they are now.</summary>
        public List<Window> GetWindows()
        {
            var condition = new AndCondition(
                new PropertyCondition(AutomationElement.ProcessIdProperty, _process.Id),
                new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Window));
            return AutomationElement.RootElement.FindAll(TreeScope.Children, condition).Cast<AutomationElement>()
                .Select(e => new Window(e, null)).ToList();
        }

        /// <summary>Asks the program to close its main window; kills it when it is still running 5 seconds later.</summary>
        public void Close()
        {
            if (_process.HasExited) return;
            _process.CloseMainWindow();
            if (!_process.WaitForExit(5000)) _process.Kill();
        }

        public void Dispose()
        {
            _process.Dispose();
        }
    }
}
