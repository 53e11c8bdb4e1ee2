/*
 * SpecFlow step bindings that drive the BrasaZa WPF application through TestStack.White and check
 * it with NUnit. Each step fetches the app object stored in the scenario context under
 * "Application", so a step that stores it must already have run. The step then maps a phrase from
 * the feature text to a control on Main, and either clicks it or reads its state and asserts on
 * it. Several lookups and reads run inside Retry.For with Constants.RetryDefaultTimeSpan. Unknown
 * button names throw ArgumentException.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.FunctionalTests.Support;
using Impinj.LabManager;
using TechTalk.SpecFlow;
using TestStack.White.UIItems;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.Utility;
using NUnit.Framework;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class Buttons
    {
        [When(@"I click the (?!dialog )(.+) button")]
        [Given(@"I click the (?!dialog )(.+) button")]
        public void WhenIClickTheButton(string buttonName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Matching is case-sensitive and exact: "all" is lowercase but "Config" is
            // capitalised. "Start" and "Stop" both click the single StartStopButton toggle.
            // "StartRDD" and "StopRDD" use separate buttons. "Save Changes" and "Discard Changes"
            // press the dialog's affirmative and negative buttons.
            switch (buttonName)
            {
                case "all":
                    brasaZaApp.Main.AllButton.Click();
                    break;

                case "clear":
                    brasaZaApp.Main.ClearButton.Click();
                    break;

                case "optimize":
                    brasaZaApp.Main.OptimizeButton.Click();
                    break;

                case "Config":
                    brasaZaApp.Main.ConfigButton.Click();
                    break;

                case "OK":
                    brasaZaApp.Main.OkButton.Click();
                    break;

                case "Select File":
                    brasaZaApp.Main.BrowseButton.Click();
                    break;

                case "Save":
                    brasaZaApp.Main.SaveButton.Click();
                    break;

                case "Save Changes":
                    brasaZaApp.Main.DialogAffirmativeButton.Click();
                    break;

                case "Discard Changes":
                    brasaZaApp.Main.DialogNegativeButton.Click();
                    break;

                case "Cancel":
                    brasaZaApp.Main.CancelButton.Click();
                    // Adds a fixed 100 ms pause after Cancel before the next step runs.
                    Thread.Sleep(100);
                    break;

                case "Copy":
                    brasaZaApp.Main.CopyButton.Click();
                    break;

                case "Delete":
                    brasaZaApp.Main.DeleteButton.Click();
                    break;

                case "Reset":
                    brasaZaApp.Main.ResetButton.Click();
                    break;

                case "Read":
                    brasaZaApp.Main.ReadButton.Click();
                    break;

                case "Write":
                    brasaZaApp.Main.WriteButton.Click();
                    break;

                case "Start":
                    brasaZaApp.Main.StartStopButton.Click();
                    break;

                case "Stop":
                    brasaZaApp.Main.StartStopButton.Click();
                    break;

                case "StartRDD":
                    brasaZaApp.Main.StartButton.Click();
                    break;

                case "StopRDD":
                    brasaZaApp.Main.StopButton.Click();
                    break;

                case "Import":
                    brasaZaApp.Main.ImportProfileButton.Click();
                    break;

                case "Export":
                    brasaZaApp.Main.ExportProfileButton.Click();
                    break;

                case "Select...":
                    brasaZaApp.Main.SelectButton.Click();
                    break;

                case "Enable":
                    brasaZaApp.Main.EnableButton.Click();
                    break;

                case "Retry":
                    brasaZaApp.Main.RetryButton.Click();
                    break;

                default:
                    throw new ArgumentException(buttonName);
            }
        }

        [When(@"I wait (\d+) seconds")]
        [Then(@"I wait (\d+) seconds")]
        public Task WaitSeconds(int waitTime)
        {
            return Task.Delay(TimeSpan.FromSeconds(waitTime));
        }

        [When(@"I click the dialog (.+) button")]
        [Then(@"I click the dialog (.+) button")]
        public void WhenIClickTheDialogButton(string buttonName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // "Overwrite" presses the same affirmative control that "Save Changes" presses in
            // WhenIClickTheButton, and "Cancel" presses the negative one. The dialog's Cancel is
            // therefore a different control from Main.CancelButton.
            switch (buttonName)
            {
                case "Overwrite":
                    brasaZaApp.Main.DialogAffirmativeButton.Click();
                    break;

                case "Cancel":
                    brasaZaApp.Main.DialogNegativeButton.Click();
                    break;

                default:
                    throw new ArgumentException(buttonName);
            }
        }


        [When(@"I click the Stop button and then (.+) showcase until it is enabled")]
        public void IClickTheButtonTwiceThenSelectTheShowcase(string menuItem)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Clicks the toggle exactly once, then keeps retrying the menu selection.
            brasaZaApp.Main.StartStopButton.Click();

            var isEnabled = false;

            // The loop has no count or time limit, so the step returns only once Select succeeds.
            // Only ElementNotEnabledException is swallowed; any other exception ends the loop and
            // fails the step.
            while (isEnabled == false)
            {
                try
                {
                    brasaZaApp.Main.ShowcasesMenu.Select(menuItem);
                    isEnabled = true;
                }
                catch (System.Windows.Automation.ElementNotEnabledException)
                {
                    //Do nothing - will call Select again with same parameters
                }
            }
        }

        [Then(@"the (.+) button is (visible|missing)")]
        public void ThenTheButtonIsVisibleMissing(string buttonName, string missingOrVisible)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Lowercasing buttonName means "Optimize" and "optimize" both match. Because this
            // pattern ends in visible|missing and the next ends in enabled|disabled, the two steps
            // never compete for the same text.
            var shouldBeVisible = (missingOrVisible.ToLower() == "visible");
            bool visibility;
            switch (buttonName.ToLower())
            {
                case "optimize":
                    visibility = brasaZaApp.Main.OptimizeButton.Visible;
                    break;

                case "select":
                    visibility = brasaZaApp.Main.SelectButton.Visible;
                    break;

                case "config":
                    visibility = brasaZaApp.Main.ConfigButton.Visible;
                    break;

                default:
                    throw new ArgumentException(buttonName);
            }

            Assert.That(visibility, Is.EqualTo(shouldBeVisible));
        }

        [Then(@"the (.+) button is (enabled|disabled)")]
        public void ThenTheButtonIsEnabledDisabled(string buttonName, string enabledOrDisabled)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            var shouldBeEnabled = (enabledOrDisabled == "enabled");
            bool enabled;
            // "start" and "stop" both read StartStopButton.Enabled, since one toggle control
            // serves both labels. Only the "stop" and "save" reads go through Retry.For.
            switch (buttonName.ToLower())
            {
                case "save":
                    // The read is captured into a nullable inside the Retry.For lambda so its last
                    // completed value is available afterwards. If no read ever completed, .Value
                    // throws InvalidOperationException.
                    bool? saveButtonEnabled = null;
                    Retry.For(() => saveButtonEnabled = brasaZaApp.Main.SaveButton.Enabled, Constants.RetryDefaultTimeSpan);
                    enabled = saveButtonEnabled.Value;
                    break;

                case "cancel":
                    enabled = brasaZaApp.Main.CancelButton.Enabled;
                    break;

                case "add antenna":
                    enabled = brasaZaApp.Main.AddAntennaButton.Enabled;
                    break;

                case "ok":
                    // "ok" checks the add-data-source OK button, not Main.OkButton, which the
                    // click step uses.
                    enabled = brasaZaApp.Main.AddDataSourceOkButton.Enabled;
                    break;

                case "delete":
                    enabled = brasaZaApp.Main.DeleteButton.Enabled;
                    break;

                case "reset":
                    enabled = brasaZaApp.Main.ResetButton.Enabled;
                    break;

                case "start":
                    enabled = brasaZaApp.Main.StartStopButton.Enabled;
                    break;

                case "stop":

                    bool? stopButtonEnabled = null;
                    Retry.For(() => stopButtonEnabled = brasaZaApp.Main.StartStopButton.Enabled, Constants.RetryDefaultTimeSpan);
                    enabled = stopButtonEnabled.Value;
                    break;

                case "startrdd":
                    enabled = brasaZaApp.Main.StartButton.Enabled;
                    break;

                case "stoprdd":
                    enabled = brasaZaApp.Main.StopButton.Enabled;
                    break;

                default:
                    throw new ArgumentException(buttonName);
            }

            Assert.That(enabled, Is.EqualTo(shouldBeEnabled));
        }

        [Then(@"the remove button for the (\d+).* antenna is disabled")]
        public void ThenTheRemoveButtonForTheStAntennaIsDisabled(int index)
        {
            // The step text is 1-based ("1st antenna") while Item is 0-based, so "1st" becomes
            // index 0. The trailing .* in the pattern absorbs suffixes such as "st" or "nd".
            index--;
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Looks inside that list item for the button whose text is "Remove Antenna".
            var enabled = brasaZaApp.Main.AntennasListBox.Item(index)
                .Get<Button>(SearchCriteria.ByText("Remove Antenna"))
                .Enabled;
            Assert.That(enabled, Is.False);
        }

        [When(@"I click on the (delete|export) button for the tags of interest ""([^""]+)""")]
        public void WhenIClickOnTheDeleteExportButtonForTheTagsOfInterest(string button, string toiName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            switch (button)
            {
                case "delete":
                    // The whole lookup runs inside Retry.For, not just the click. First picks the
                    // first entry whose TagsOfInterestDisplayName label equals toiName exactly,
                    // case-sensitively. First throws when no entry matches, and the entry's
                    // DeleteTagsOfInterestButton is then clicked.
                    Retry.For(
                        () => brasaZaApp.Main.TagsOfInterestMenu.Items
                                .First(ds =>
                                    ds.Get<WPFLabel>(SearchCriteria.ByAutomationId("TagsOfInterestDisplayName"))
                                        .Name.Equals(toiName))
                                .Get<Button>(SearchCriteria.ByAutomationId("DeleteTagsOfInterestButton"))
                                .Click(),
                        Constants.RetryDefaultTimeSpan);
                    break;

                case "export":
                    // Export clicks the single TagsOfInterestExportButton on Main.
                    Retry.For(
                        () => brasaZaApp.Main.TagsOfInterestExportButton.Click(),
                        Constants.RetryDefaultTimeSpan);
                    break;

                default:
                    throw new ArgumentException(button);
            }
        }

        [When(@"I click on the delete button for the data source of the same checked out reader")]
        public void WhenIClickOnTheDeleteButtonForTheDataSourceOfTheSameCheckedOutReader()
        {
            // The current fixture's Reader.Hostname is the display name used to find the data
            // source entry.
            var llamaFixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Uses the same pattern as the tags-of-interest delete: the first DataSourcesMenu
            // entry whose DataSourceDisplayName label exactly equals the hostname has its
            // DeleteDataSourceButton clicked, with the whole search retried.
            Retry.For(
                () => brasaZaApp.Main.DataSourcesMenu.Items
                    .First(ds =>
                        ds.Get<WPFLabel>(SearchCriteria.ByAutomationId("DataSourceDisplayName"))
                            .Name.Equals(llamaFixture.Reader.Hostname))
                    .Get<Button>(SearchCriteria.ByAutomationId("DeleteDataSourceButton"))
                    .Click(),
                Constants.RetryDefaultTimeSpan);

            // Keeps the scenario's "AddedDataSources" list in step with the deletion. List.Remove
            // drops only the first equal entry and returns false without error when the fixture is
            // absent. The removal runs only after Retry.For returns without throwing.
            ScenarioContext
                .Current
                .Get<System.Collections.Generic.List<ILlamaFixture>>(
                    "AddedDataSources")
                .Remove(llamaFixture);
        }

        [Then(@"the frequency configuration label should say ""(.*)""")]
        public void ThenTheFrequencyConfigurationLabelShouldSay(string expectedText)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Exact, case-sensitive comparison; the (.*) capture also allows an empty expected
            // string.
            Assert.That(brasaZaApp.Main.FrequencyChannelLabel.Text, Is.EqualTo(expectedText));
        }

        [When(@"I enter data such as ""(.*)"" into the EPC box")]
        public void WhenIEnterDataSuchAsIntoTheEPCBox(string invalidText)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Sets the text in one assignment rather than typing keys; this step asserts nothing.
            brasaZaApp.Main.TagMemoryEpcMatchTextBox.Text = invalidText;
        }
    }
}
