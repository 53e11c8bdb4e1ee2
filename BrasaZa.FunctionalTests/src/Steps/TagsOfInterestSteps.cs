/*
 * SpecFlow step bindings that drive tags-of-interest scenarios against the running application
 * through TestStack.White UI automation. The Given steps write tags-of-interest files into the
 * scenario's working directory. Some files are JSON with Name, Tags and Version; others are
 * plain-text lines in a legacy or unique-tag-log layout. The import step then types that file's
 * path into the application's open dialog. Each step reads the working directory, the BrasaZaApp
 * instance or both from ScenarioContext under ContextKeys, so the scenario must have stored them
 * first. Then steps compare sidebar items, grid rows, switch states and saved files with expected
 * values, and many UI lookups are wrapped in Retry.For so items that appear late are still found.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Automation;

using BrasaZa.FunctionalTests.Support;

using TechTalk.SpecFlow;

using NUnit.Framework;

using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.Utility;
using TestStack.White.WindowsAPI;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.Factory;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrasaZa.FunctionalTests.Steps {
    [Binding]
    public sealed class TagsOfInterestSteps {
        /// <summary>
        /// The filename and name groups exclude double quotes, so each stops at its own closing
        /// quote; the optional third group is the only way to ask for the fixed EPC.
        /// </summary>
        [Given(@"the tags of interest file ""([^""]+)"" with name ""([^""]+)""( and known epc)?")]
        public void GivenTheTagsOfInterestFileWithName(
            string toiFilename,
            string toiName,
            string knownEpc)
        {
            // Only the captured text " and known epc" selects the fixed EPC; when the optional
            // group does not match, a generated EPC is used instead.
            var useKnownEpc = knownEpc == " and known epc";

            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // populate a tags of interest json from a template
            var toiJson = new JObject {
                {
                    "Name", toiName
                }, {
                    "Tags",
                    new JArray {
                        new JObject {
                            {
                                "Epc", useKnownEpc ? "0123456789ABCDEF" : DateTime.Now.Ticks.ToString("X").PadRight(16, '0')
                            }, {
                                "Color", "#FF0000FF"
                            }
                        }
                    }
                }, {
                    "Version", "1.0.0"
                }
            };

            // The generated EPC is the current DateTime ticks in uppercase hex, right-padded with
            // '0' to 16 characters, e.g. a 15-digit hex value gains one trailing '0'; a value
            // already 16 or more characters long is left unchanged. The JSON is written indented
            // and replaces any file of the same name.
            File.WriteAllText(
                Path.Combine(workingDirectory, toiFilename),
                toiJson.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Writes the legacy plain-text layout, one "EPC,Color=Name" line per tag; the count group
        /// is converted to int by SpecFlow.
        /// </summary>
        [Given(@"the tags of interest file with multiple epcs and with legacy format ""([^""]+)"" and (\d+) epcs")]
        public void GivenTheTagsOfInterestFileWithMultipleEpcsAndWithLegacyFormatAndEpcCountOf(
            string toiFilename,
            int epcCnt)
        {
            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // These lines end with Environment.NewLine, so the separator follows the platform
            // running the tests, while the single-EPC legacy and log steps below write \r\n
            // explicitly.
            var toiString =
                $"E2801190A5021F8005540A0A,Color=Yellow{Environment.NewLine}" +
                $"E2801190A5021F8005540A0B,Color=Orange{Environment.NewLine}";
            // Only a count of exactly 3 adds a third line; any other count, e.g. 1 or 5, still
            // yields the two fixed lines.
            if (epcCnt == 3)
            {
                toiString +=
                    $"E2801190A5021F8005540A0C,Color=Green{Environment.NewLine}";
            }

            File.WriteAllText(Path.Combine(workingDirectory, toiFilename), toiString);
        }

        [Given(@"the tags of interest file with legacy format ""([^""]+)"" with the epc ""([^""]+)""")]
        public void GivenTheTagsOfInterestFileWithLegacyFormat(
            string toiFilename,
            string epc)
        {
            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // One legacy line holding the given EPC and a fixed colour name, ended by \r\n.
            var toiString =
                $"{epc},Color=Green\r\n";

            File.WriteAllText(Path.Combine(workingDirectory, toiFilename), toiString);
        }

        [Given(@"the tags of interest file with unique tag log format ""([^""]+)"" with the epc ""([^""]+)""")]
        public void GivenTheTagsOfInterestFileWithUniqueTagLogFormatWithTheEpc(
            string toiFilename,
            string epc)
        {
            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // The unique tag log layout carries only the EPC on its line, with no colour field.
            var toiString =
                $"{epc}\r\n";

            File.WriteAllText(Path.Combine(workingDirectory, toiFilename), toiString);
        }

        /// <summary>
        /// Unlike the other Given steps, this pattern uses greedy (.*) groups, which may contain
        /// double quotes. The EPC is written exactly as given, with the same colour and version
        /// values as the generated-EPC JSON step.
        /// </summary>
        [Given(@"the tags of interest file ""(.*)"" with name ""(.*)"" and the epc ""(.*)""")]
        public void GivenTheTagsOfInterestFileWithNameAndTheEpc(
            string toiFilename,
            string toiName,
            string epc)
        {
            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // populate a tags of interest json from a template
            var toiJson = new JObject {
                {
                    "Name", toiName
                }, {
                    "Tags",
                    new JArray {
                        new JObject {
                            {
                                "Epc", epc
                            }, {
                                "Color", "#FF0000FF"
                            }
                        }
                    }
                }, {
                    "Version", "1.0.0"
                }
             };

            File.WriteAllText(
                Path.Combine(workingDirectory, toiFilename),
                toiJson.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Bound as both When and Given, so a scenario can import a file either as setup or as the
        /// action under test. The file is expected to exist already in the working directory.
        /// </summary>
        [When(@"I import the tags of interest file ""([^""]+)""")]
        [Given(@"I import the tags of interest file ""([^""]+)""")]
        public void WhenIImportTheTagsOfInterestFile(
            string toiFilename)
        {
            var app = ScenarioContext.Current.Get<BrasaZaApp>(ContextKeys.Application);

            app.Main.TagsOfInterestImportButton.Click();

            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // A full path is typed, so the dialog's current folder does not affect which file is
            // opened.
            app.OpenFileDialog.FilePaths.EditableText = Path.Combine(workingDirectory, toiFilename);
            app.OpenFileDialog.OpenButton.Click();
        }

        [Given(@"the invalid tags of interest file ""([^""]+)"" with name ""([^""]+)""")]
        public void GivenTheInvalidTagsOfInterestFileWithName(
            string toiFilename,
            string toiName)
        {
            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // The tag uses the key "Espn" instead of "Epc". The JSON is therefore well formed but
            // lacks the EPC field that the valid files carry.
            var toiJObject = new JObject {
                {
                    "Name", toiName
                }, {
                    "Tags",
                    new JArray {
                        new JObject {
                            {
                                "Espn", "0123456789ABCDEF"
                            }, {
                                "Color", "#FF0000FF"
                            }
                        }
                    }
                }, {
                    "Version", "1.0.0"
                }
            };

            // JObject.ToString() with no arguments also produces indented JSON.
            File.WriteAllText(
                Path.Combine(workingDirectory, toiFilename),
                toiJObject.ToString());
        }

        [When(@"I hover on the ""([^""]+)"" tag of interest item in the sidebar")]
        public void WhenIHoverOnTheTagOfInterestInTheSidebar(
            string toiName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);
            // Declared outside the lambda so that the item found inside Retry.For can be used
            // afterwards; the null only satisfies definite assignment.
            ListItem toiItem = null;
            // First throws while no item's TagsOfInterestDisplayName label equals the name, and
            // Retry.For repeats the lookup until it succeeds or Constants.RetryDefaultTimeSpan
            // runs out. The comparison is exact and case-sensitive.
            Retry.For(() => toiItem = brasaZaApp.Main.TagsOfInterestMenu.Items.First(
                    ds => ds.Get<WPFLabel>(
                        SearchCriteria.ByAutomationId("TagsOfInterestDisplayName")).Name.Equals(toiName)),
                Constants.RetryDefaultTimeSpan);
            // The hover is produced by moving the mouse pointer onto the item's clickable point,
            // without clicking.
            brasaZaApp.ThisWindow.Mouse.Location = toiItem.ClickablePoint;
        }

        [When(@"I press the delete key on the tags of interest list")]
        public void WhenIPressTheDeleteKeyOnTheTagsOfInterestList() {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);
            // The Delete key goes to the sidebar list control as a whole, not to a particular
            // item.
            brasaZaApp.Main.TagsOfInterestMenu.KeyIn(KeyboardInput.SpecialKeys.DELETE);
        }

        [When(@"I save the file as ""([^""]+)""")]
        public void WhenISaveTheFileAs(string filename)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // A full path in the working directory is entered, so a later comparison step can read
            // the saved file back from there.
            brasaZaApp.SaveFileDialog.Filename.Text = Path.Combine(workingDirectory, filename);
            brasaZaApp.SaveFileDialog.SaveButton.Click();
        }

        /// <summary>
        /// The count appears quoted in the step text, and SpecFlow converts the captured string to
        /// int.
        /// </summary>
        [Then(@"I see the tags of interest view with ""([^""]+)"" items in the list")]
        public void ThenISeeTheTagsOfInterestViewWithItemsInTheList(
            int expectedNumItems)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);
            // Retry.For guards the item-count read against exceptions while the list is not yet
            // available; the count it returns is compared once.
            Assert.That(
                Retry.For(
                    () => brasaZaApp.Main.TagsOfInterestMenu.Items.Count,
                    Constants.RetryDefaultTimeSpan),
                Is.EqualTo(expectedNumItems));
        }

        [Then(@"the tags of interest file ""([^""]+)"" matches tags of interest file ""([^""]+)""")]
        public void ThenTheTagsOfInterestFileMatchesTagsOfInterestFile(string actualToiFilename, string expectedToiFilename)
        {
            // Get the working derectory from the context each time to isolate tests
            var workingDirectory = ScenarioContext.Current.Get<string>(
                ContextKeys.WorkingDirectory);

            // The read is retried because the application may still be creating or writing the
            // saved file; a missing or locked file throws and is read again until the timespan
            // ends. The expected file is read once, since an earlier Given step wrote it.
            var actuallyToiContents = Retry.For(
                () => File.ReadAllText(Path.Combine(workingDirectory, actualToiFilename)),
                Constants.RetryDefaultTimeSpan);

            var expectedToiContents = File.ReadAllText(Path.Combine(workingDirectory, expectedToiFilename));

            // This is an exact string comparison, so indentation, whitespace and line endings must
            // match as well as the data.
            Assert.That(actuallyToiContents, Is.EqualTo(expectedToiContents));
        }

        [When(@"I click on the ""([^""]+)"" tags of interest item in the sidebar")]
        public void WhenIClickOnTheTagsOfInterestItemInTheSidebar(
            string toiName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            // The lookup and the click run in one retried block, so a click that throws also
            // triggers a fresh lookup of the item.
            Retry.For(() => {
                var toiItem = brasaZaApp.Main.TagsOfInterestMenu.Items.First(
                    ds => ds.Get<WPFLabel>(
                        SearchCriteria.ByAutomationId("TagsOfInterestDisplayName")).Name.Equals(toiName));
                toiItem.Click();
            }, Constants.RetryDefaultTimeSpan);
        }

        [Then(@"the tags of interest name is ""([^""]+)""")]
        public void ThenTheTagsOfInterestNameIs(string toiName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            // The text is read once without retry, so the name must already be displayed when this
            // step runs.
            Assert.That(brasaZaApp.Main.TagsOfInterestNameTextBlock.Text, Is.EqualTo(toiName));
        }

        [Then(@"the tags of interest are:")]
        public void ThenTheTagsOfInterestAre(Table table)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            // Each grid row's automation Name is used as its text; to pass, it must read like
            // "Epc: 0123456789ABCDEF, Color: #FF0000FF", the form built from the table below.
            var toiDictionaries =
                brasaZaApp.Main.TagsOfInterestTagsDataGrid.Rows.Select(
                    r => r.Name);

            var expectedToiDictionaries =
                table.Rows.Select(r => $"Epc: {r["Epc"]}, Color: {r["Color"]}");

            // AsCollection compares element by element in order, so the number of rows and their
            // order must both match the table.
            Assert.That(toiDictionaries, Is.EqualTo(expectedToiDictionaries).AsCollection);
        }

        [When(@"I click the ""([^""]+)"" checkbox for tags of interest ""([^""]+)""")]
        public void WhenIClickTheCheckboxForTagsOfInterest(
            string checkbox,
            string toiName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            // Finds the sidebar item whose display label equals the name and clicks its element
            // with automation id "Switch"; the lookup and the click are retried together.
            Retry.For(() => {
                var toiItem = brasaZaApp.Main.TagsOfInterestMenu.Items.First(
                    ds => ds.Get<WPFLabel>(
                        SearchCriteria.ByAutomationId("TagsOfInterestDisplayName")).Name.Equals(toiName));

                toiItem.Get<Button>(
                    SearchCriteria.ByAutomationId("Switch")).Click();
            }, Constants.RetryDefaultTimeSpan);
        }

        [Then(@"the ""([^""]+)"" checkbox for tags of interest ""([^""]+)"" is (enabled|disabled)")]
        public void ThenTheCheckboxForTagsOfInterestIsEnabled(
            string checkbox,
            string toiName,
            string enabledString)
        {
            // The regex admits only "enabled" or "disabled", which map to ToggleState.On and
            // ToggleState.Off.
            var expectedState = enabledString == "enabled" ? ToggleState.On : ToggleState.Off;

            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            // Retry.For repeats the item lookup if it throws; the toggle state it returns is then
            // compared once with the expected state.
            Assert.That(Retry.For(() => {
                    var toiItem = brasaZaApp.Main.TagsOfInterestMenu.Items.First(
                        ds => ds.Get<WPFLabel>(
                            SearchCriteria.ByAutomationId("TagsOfInterestDisplayName")).Name.Equals(toiName));
    
                    return toiItem.Get<Button>(
                        SearchCriteria.ByAutomationId("Switch")).State;

                }, Constants.RetryDefaultTimeSpan),
                Is.EqualTo(expectedState));
        }
    }
}
