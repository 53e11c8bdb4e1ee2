/*
 * Steps that fill in the diagnostics settings of the app's main window: the output folder, the
 * file prefix and the capture window.
 */
using BrasaZa.FunctionalTests.Support;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.Utility;
using Impinj.LabManager;
using TechTalk.SpecFlow;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class DiagnosticSteps
    {
        [When(@"the Diagnostics path is set")]
        public void WhenTheTagLoggingPathIsSet()
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // This folder was stored and created by the before-scenario hook, so it exists when it
            // is typed into the folder dialog.
            var diagnosticsPath = ScenarioContext.Current.Get<string>("DiagnosticsPath");

            app.Main.DiagnosticsBrowse.Click();
            app.OpenDirectoryDialog.FolderPaths.Text = diagnosticsPath;
            app.OpenDirectoryDialog.SelectFolder.Click();
        }

        [When(@"I set the Prefix to ""(.*)""")]
        public void WhenISetThePrefixTo(string prefix)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.DiagnosticsPrefix.Text = prefix;
        }

        [When(@"I set the Capture Window to (.*)")]
        public void WhenISetTheCaptureWindowTo(int captureWindow)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // SpecFlow converts the captured text to int before the call, so non-numeric step text
            // fails the step; the number is written back as text.
            app.Main.DiagnosticsCaptureWindow.Text = captureWindow.ToString();
        }
    }
}
