/*
 * SpecFlow step bindings that drive and check the application's main window through
 * TestStack.White, mostly on the inventory tag report grid, the run-scenario and power controls,
 * the sector text boxes and the engineering-mode login. Every step reads the running app from the
 * scenario context under the key "Application", so an earlier step or hook must have stored it
 * there. Two When steps save snapshots in the scenario context under "LastTagReadCount" and
 * "LastElapsedTime", and the matching Then steps compare the current screen against them, so the
 * capture step has to run first in the same scenario. Grid assertions read each row's cell by its
 * column header, usually as a Label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using BrasaZa.FunctionalTests.Support;
using BrasaZa.FunctionalTests.Support.WindowsObjects;
using NUnit.Framework;
using TechTalk.SpecFlow;
using TestStack.White.UIItems;
using TestStack.White.Utility;
using static TestStack.White.WindowsAPI.KeyboardInput;

namespace BrasaZa.FunctionalTests.Steps
{
    [Binding]
    public sealed class ShowcaseSteps
    {
        [Then(@"the following tags are listed")]
        public void ThenTheFollowingTagsAreListed(Table table)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            IEnumerable<string> expectedTags = table.Rows.Select(r => r["EPC"]);
            // Is.EquivalentTo ignores row order but counts duplicates, so the grid must show
            // exactly the table's EPC values, each as many times as the table lists it.
            Assert.That(app.Main.InventoryTagReportsList.Rows.Select(r => ((Label)r.Cells["EPC"]).Text), Is.EquivalentTo(expectedTags));
        }

        [Then(@"the ""(.*)"" values contain no nulls")]
        public void ThenTheValuesContainNoNulls(string colName)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Title-casing lets the feature text use lower case, so "read count" looks up the
            // "Read Count" column. ToTitleCase leaves words already in capitals unchanged, so
            // "EPC" stays "EPC".
            string colNameTitleCase = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(colName);
            Assert.That(app.Main.InventoryTagReportsList.Rows.Select(r => ((Label)r.Cells[colNameTitleCase]).Text), Has.None.Null);
        }

        [Then(@"the following tags with row numbers are listed")]
        public void ThenTheFollowingTagsWithRowNumbersAreListed(Table table)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            IEnumerable<string> expectedRowNumbers = table.Rows.Select(r => r["RowNumber"]);
            IEnumerable<string> expectedTags = table.Rows.Select(r => r["EPC"]);
            IEnumerable<string> actualTags = app.Main.InventoryTagReportsList.Rows.Select(r => ((Label)r.Cells["EPC"]).Text);
            IEnumerable<string> actualRowNumbers = app.Main.InventoryTagReportsList.Rows.Select(r => ((Label)r.Cells["#"]).Text);
            // The two assertions check the EPC column and the "#" column separately, each ignoring
            // order, so they do not check which row number sits beside which EPC.
            Assert.That(actualTags, Is.EquivalentTo(expectedTags));
            Assert.That(actualRowNumbers, Is.EquivalentTo(expectedRowNumbers));
        }

        [Then(@"""([^""]+)"" was read at power level ""([^""]+)""")]
        public void ThenWasReadAtPowerLevel(string epc, string expectedPower)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Retry.For repeats the lookup within Constants.RetryDefaultTimeSpan, which gives the
            // row time to appear. Single needs exactly one row with this EPC and fails when there
            // is none or more than one.
            Assert.That(Retry.For<string>(() => app.Main.InventoryTagReportsList.Rows.Single(r => ((Label)r.Cells["EPC"]).Text == epc).Cells["Power"].Text, Constants.RetryDefaultTimeSpan), Is.EqualTo(expectedPower));
        }

        [Then(@"there are ""([^""]+)"" values")]
        public void ThenThereAreRssiValues(string columnName)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The column is taken as written in the step, with no title-casing, so the feature
            // text must match the header exactly.
            IEnumerable<string> rows = app.Main.InventoryTagReportsList.Rows.Select(r => ((Label)r.Cells[columnName]).Text);

            // Has.All applies to the whole Not.Null.And.Not.Empty expression. Each cell must be
            // non-null and not an empty string. An empty list passes
            // trivially.
            Assert.That(rows, Has.All.Not.Null.And.Not.Empty);
        }

        [When(@"I get the number of tag reads")]
        public void ThenIGetTheNumberOfTagReads()
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Sums the Read Count column, so rows showing "3" and "5" store 8. int.Parse fails on
            // a cell that is not a whole number, and Aggregate without a seed throws on an empty
            // grid, so at least one row must be present.
            int totalTagReads = app.Main.InventoryTagReportsList.Rows.Select(r => r.Cells["Read Count"].Text).Select(count => int.Parse(count)).Aggregate((a, b) => a + b);
            // Saved for the later "number of tag reads has increased" check, which reads this key
            // back.
            ScenarioContext.Current["LastTagReadCount"] = totalTagReads;
        }

        [Then(@"the number of tag reads has( not)? increased")]
        public void ThenTheNumberOfTagReadsHasIncreased(string not)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Recomputes the sum in the same way as the capture step, so the same rules apply: an
            // empty grid or a non-numeric cell fails here.
            int totalTagReads = app.Main.InventoryTagReportsList.Rows.Select(r => r.Cells["Read Count"].Text).Select(count => int.Parse(count)).Aggregate((a, b) => a + b);
            // The optional "( not)?" group is missing when the phrase has no "not". IsNullOrEmpty
            // covers both a null and an empty capture.
            if (string.IsNullOrEmpty(not))
            {
                // "Increased" means strictly greater: a stored 8 against a current 8 fails here,
                // while the "not" form passes only on equality.
                Assert.That(totalTagReads, Is.GreaterThan(ScenarioContext.Current["LastTagReadCount"]));
            }
            else
            {
                Assert.That(totalTagReads, Is.EqualTo(ScenarioContext.Current["LastTagReadCount"]));
            }
        }

        [When(@"I get the elapsed time")]
        public void WhenIGetTheElapsedTime()
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            string elaspedTimeString = app.Main.ElapsedTimeTextBlock.Text;
            // Stored as the displayed text rather than a parsed time span, so the later check
            // compares strings.
            ScenarioContext.Current["LastElapsedTime"] = elaspedTimeString;
        }

        [Then(@"the elapsed time has( not)? changed")]
        public void ThenTheElapsedTimeHasChanged(string not)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            string elaspedTimeString = app.Main.ElapsedTimeTextBlock.Text;
            if (string.IsNullOrEmpty(not))
            {
                // Any difference in the text counts as a change, including a change in formatting
                // only. The "not" form needs the text to be identical.
                Assert.That(elaspedTimeString, Is.Not.EqualTo(ScenarioContext.Current["LastElapsedTime"]));
            }
            else
            {
                Assert.That(elaspedTimeString, Is.EqualTo(ScenarioContext.Current["LastElapsedTime"]));
            }
        }

        [Then(@"there are no tags")]
        public void ThenThereAreNoTags()
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Passes only when the grid has no rows at all.
            Assert.That(app.Main.InventoryTagReportsList.Rows, Is.Empty);
        }

        [Then(@"the ""(left|right|top|bottom)"" sector text is ""([^""]+)""")]
        public void ThenTheDisplayedTextIs(string textPosition, string textValue)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The step pattern limits the position to left, right, top or bottom.
            // SectorTextBox.FindSectorTextBox maps that word to the box.
            Assert.That(SectorTextBox.FindSectorTextBox(textPosition, app).Text, Is.EqualTo(textValue));
        }

        [When(@"the ""(left|right|top|bottom)"" sector text is changed to ""([^""]+)""")]
        public void WhenTheSectorTextIsChangedTo(string textPosition, string textValue)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            SectorTextBox.FindSectorTextBox(textPosition, app).Text = textValue;
        }

        [When(@"all sectors text is changed to ""([^""]+)""")]
        public void WhenAllSectorsTextIsChangedTo(string textValue)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Sets the four sectors one after another in this order, using the same lookup as the
            // single-sector step.
            foreach (string textPosition in new[] { "left", "bottom", "right", "top" })
            {
                SectorTextBox.FindSectorTextBox(textPosition, app).Text = textValue;
            }
        }

        [When(@"I (enable|disable) the Show Unique Tags Plot Checkbox")]
        public void WhenIDisableTheCheckbox(string enableDisable)
        {
            // Only the exact word "enable" checks the box. The pattern admits just enable or
            // disable, so "disable" always clears it.
            bool checkBoxValue = enableDisable == "enable";
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.InventoryShowUniqueTagPlot.Checked = checkBoxValue;
        }

        [When(@"I click on the ""([^""]+)"" radio button in the run scenario list")]
        public void WhenIClickOnTheRadioButtonInTheScenarioList(string runScenario)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Matches items by prefix, so the name given must begin exactly one item's text.
            // Single fails when no item or more than one item starts with it.
            app.Main.InventoryRunScenarioListBox.Items.Single(item => item.Text.StartsWith(runScenario)).Select();
        }

        [When(@"I select ""([^""]+)"" from the start power combo box")]
        public void WhenISelectFromTheStartPowerComboBox(double power)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // SpecFlow converts the captured text to a double, and it is turned back into text
            // with the invariant culture, so 30.5 becomes "30.5" and 30.0 becomes "30". The result
            // must match the combo box item text.
            app.Main.StartPowerComboBox.Select(power.ToString(CultureInfo.InvariantCulture));
        }

        [When(@"I select ""([^""]+)"" from the end power combo box")]
        public void WhenISelectFromTheEndPowerComboBox(double power)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.EndPowerComboBox.Select(power.ToString(CultureInfo.InvariantCulture));
        }

        [When(@"I select ""([^""]+)"" from the power step combo box")]
        public void WhenISelectFromThePowerStepComboBox(double power)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.PowerStepComboBox.Select(power.ToString(CultureInfo.InvariantCulture));
        }

        [When(@"I change the on time to ""([^""]+)""")]
        public void WhenIChangeTheOnTimeTo(string onTime)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.OnTimeTextBox.Text = onTime;
        }

        [When(@"I change the off time to ""([^""]+)""")]
        public void WhenIChangeTheOffTimeTo(string offTime)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.OffTimeTextBox.Text = offTime;
        }

        [When(@"I change the start delay to ""([^""]+)""")]
        public void WhenIChangeTheStartDelayTo(string startDelay)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.StartDelayTextBox.Text = startDelay;
        }

        [When(@"I change the total runs to ""([^""]+)""")]
        public void WhenIChangeTheTotalRunsTo(string totalRuns)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.TotalRunsTextBox.Text = totalRuns;
        }

        [Then(@"the run scenario indicator says ""([^""]+)""")]
        public void ThenTheRunScenarioIndicatorSays(string expectedString)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(app.Main.RunScenarioIndicatorLabel.Text, Is.EqualTo(expectedString));
        }

        [When(@"I select ""([^""]+)"" from the word count combo box")]
        public void WhenISelectFromTheWordCountComboBox(int wordCount)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The captured value arrives as an int and is formatted with the invariant culture to
            // select the item whose text matches, such as "4".
            app.Main.WordCountComboBox.Select(wordCount.ToString(CultureInfo.InvariantCulture));
        }

        [When(@"I select ""([^""]+)"" from the word offset combo box")]
        public void WhenISelectFromTheWordOffsetComboBox(int wordOffset)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            app.Main.WordOffsetComboBox.Select(wordOffset.ToString(CultureInfo.InvariantCulture));
        }

        [Then(@"I can see the ascii data text box contains the text ""([^""]+)""")]
        public void ThenICanSeeTheAsciiDataTextBoxContainsTheText(string text)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(app.Main.AsciiDataTextBox.Text, Is.EqualTo(text));
        }

        [When(@"I replace ""(.*)"" with ""(.*)"" in the ascii data text box")]
        public void WhenIReplaceWithInTheAsciiDataTextBox(string oldString, string newString)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Replaces every occurrence in the current text and writes the result back. The "(.*)"
            // pattern allows an empty old string, and string.Replace throws on an empty old value.
            app.Main.AsciiDataTextBox.Text = app.Main.AsciiDataTextBox.Text.Replace(oldString, newString);
        }

        [Then(@"I can see the status text box contains the text ""(.*)""")]
        public void ThenICanSeeTheStatusTextBoxContainsTheText(string statusText)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(app.Main.StatusTextBox.Text, Is.EqualTo(statusText));
        }

        [Given(@"I am in engineering mode")]
        public void GivenIAmInEngineeringMode()
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Logging in reuses the other steps in order: open the dialog with the key chord, fill
            // both fields, then press login.
            GivenIOpenTheEngineeringModeLoginDialog();
            // Each field write sits inside Retry.For, which gives the dialog opened just before
            // time to show its text boxes.
            Retry.For(() => app.Main.EngineeringModeUsernameTextBox.Text = "ENGINEERING_MODE_USERNAME", Constants.RetryDefaultTimeSpan);
            Retry.For(() => app.Main.EngineeringModePasswordTextBox.Text = "ENGINEERING_MODE_PASSWORD", Constants.RetryDefaultTimeSpan);
            WhenIPressTheLoginButton();
        }

        [Given(@"I open the engineering mode login dialog")]
        public void GivenIOpenTheEngineeringModeLoginDialog()
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Holds Ctrl and Shift, types "e", then releases both, so the window receives
            // Ctrl+Shift+E. The keys are released only after the "e", and each action has its own
            // Retry.For.
            Retry.For(() => { app.ThisWindow.Keyboard.HoldKey(SpecialKeys.CONTROL); }, Constants.RetryDefaultTimeSpan);
            Retry.For(() => { app.ThisWindow.Keyboard.HoldKey(SpecialKeys.SHIFT); }, Constants.RetryDefaultTimeSpan);
            Retry.For(() => { app.ThisWindow.Keyboard.Enter("e"); }, Constants.RetryDefaultTimeSpan);
            Retry.For(() => { app.ThisWindow.Keyboard.LeaveKey(SpecialKeys.CONTROL); }, Constants.RetryDefaultTimeSpan);
            Retry.For(() => { app.ThisWindow.Keyboard.LeaveKey(SpecialKeys.SHIFT); }, Constants.RetryDefaultTimeSpan);
        }

        [Given(@"I type ""(.*)"" for the username")]
        public void GivenITypeForTheUsername(string username)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Fills the field without pressing login, so a scenario can combine this with the
            // password step and then press login.
            Retry.For(() => app.Main.EngineeringModeUsernameTextBox.Text = username, Constants.RetryDefaultTimeSpan);
        }

        [Given(@"I type ""(.*)"" for the password")]
        public void GivenITypeForThePassword(string password)
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Retry.For(() => app.Main.EngineeringModePasswordTextBox.Text = password, Constants.RetryDefaultTimeSpan);
        }

        [When(@"I press the login button")]
        public void WhenIPressTheLoginButton()
        {
            BrasaZaApp app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Retry.For repeats the click within the default retry span.
            Retry.For(() => app.Main.EngineeringModeLoginButton.Click(), Constants.RetryDefaultTimeSpan);
        }
    }
}
