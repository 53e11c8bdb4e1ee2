/*
 * Drives the WPF application under test. Start launches the built executable, the window
 * properties find open windows by title and wrap them in page objects, and Close shuts down and
 * disposes the running instance. The single Application field is the shared state: Start must come
 * before any window access or Close, and Close clears the field so Start can run again.
 * KillRunningApplication works apart from that field and tries to end each process named after the
 * executable.
 */
using BrasaZa.FunctionalTests.Support.WindowsObjects;
using NUnit.Framework;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using TestStack.White;
using TestStack.White.UIItems.MenuItems;
using TestStack.White.UIItems.WindowItems;
using TestStack.White.Utility;

namespace BrasaZa.FunctionalTests.Support
{
    internal class BrasaZaApp
    {
        private const string Configuration = "Release";
        private const string ApplicationExecutableName = "BrasaZa.Wpf.exe";
        /// <summary>
        /// Resolves to BrasaZa.Wpf\bin\Release three folders above the test directory and is fixed
        /// when the instance is built.
        /// </summary>
        public string ApplicationPath { get; } = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, $@"..\..\..\BrasaZa.Wpf\bin\{Configuration}"));

        private Application _application;

        /// <summary>
        /// Not normalized: it yields bin\Release\..\Data, which is the Data folder beside Release.
        /// </summary>
        public string DataPath => Path.Combine(ApplicationPath, "..", "Data");

        public MainWindow Main => new MainWindow(GetWindow("BrasaZa"));

        public PopUpMenu Type => Main.PopUpMenu;

        public OpenFileDialogWindow OpenFileDialog => new OpenFileDialogWindow(GetWindow("Open"));

        public SaveFileDialogWindow SaveFileDialog => new SaveFileDialogWindow(GetWindow("Save"));

        public OpenDirectoryDialogWindow OpenDirectoryDialog => new OpenDirectoryDialogWindow(GetWindow("Select Folder"));

        public Window ThisWindow => GetWindow("BrasaZa");

        private Window GetWindow(string title)
        {
            // Returns the first open window whose title contains the text, retrying for up to ten
            // seconds while none matches yet; each property call builds a fresh wrapper from this
            // result.
            return Retry.For(() => _application.GetWindows().First(w => w.Title.Contains(title)), Constants.RetryDefaultTimeSpan);
        }

        public void Close()
        {
            _application.Close();
            _application.Dispose();
            _application = null;
        }

        /// <summary>
        /// Refuses a second launch so the field never loses track of an instance that is already
        /// running.
        /// </summary>
        public void Start()
        {
            if (_application == null)
            {
                _application = Application.Launch(Path.Combine(ApplicationPath, ApplicationExecutableName));
            }
            else
            {
                throw new InvalidOperationException("Can't start the application if it's already running.");
            }
        }

        public static void KillRunningApplication()
        {
            foreach (var p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ApplicationExecutableName)))
            {
                try
                {
                    p.Kill();
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // A process that can't be killed gets a one-second pause, then the loop moves
                    // on without trying it again.
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
