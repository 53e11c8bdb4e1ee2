/*
 * SpecFlow step bindings that check the visible state of the BrasaZa desktop app through
 * TestStack.White UI automation, and check log and diagnostic files on disk. Each step reads the
 * running app object from ScenarioContext under "Application". Some steps also need values that
 * earlier steps stored in the same context: "CurrentFixture", "Antennas", "TagLogsPath",
 * "InvalidTagLogsPath", "DiagnosticsPath" and "AddedDataSources". Steps whose UI may lag wrap the
 * read in Retry.For with Constants.RetryDefaultTimeSpan, so it is repeated while it throws. The
 * other steps read the control once and assert straight away.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using Impinj.LabManager;
using Impinj.OctaneSdk;
using BrasaZa.FunctionalTests.Support;
using BrasaZa.FunctionalTests.Support.WindowsObjects;
using NUnit.Framework;
using TechTalk.SpecFlow;
using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.WindowItems;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.Utility;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace BrasaZa.FunctionalTests.Steps
{
    /// <summary>
    /// The class holds no fields, so steps share state only through ScenarioContext.Current. Any
    /// step that reads a key fails if an earlier step did not store that key in this scenario.
    /// </summary>
    [Binding]
    public sealed class ValidationSteps
    {
        /// <summary>
        /// SpecFlow converts the quoted capture to int, so non-numeric text fails before the body
        /// runs. The count is taken from the first read that does not throw. It is not polled again
        /// until it equals the expected number.
        /// </summary>
        [Given("I see \"([^\"]+)\" items in the data source menu")]
        [Then("I see \"([^\"]+)\" items in the data source menu")]
        public void ThenISeeItemsInTheDataSourceMenu(int expectedNumItems)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(Retry.For(() => brasaZaApp.Main.DataSourcesMenu.Items.Count, Constants.RetryDefaultTimeSpan), Is.EqualTo(expectedNumItems));
        }

        /// <summary>
        /// Only Items[0] is inspected, so the step passes whenever the first data source has this
        /// nickname, whatever the other items show.
        /// </summary>
        [Then("I see an item in the data source menu with a nickname of \"([^\"]+)\"")]
        public void ThenISeeAnItemInTheDataSourceMenuWithANicknameOf(string expectedNickname)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            string actualNickname = null;
            // The lambda assigns actualNickname as a side effect. The value kept is the one from
            // the attempt that finished without throwing, for example once the
            // DataSourceDisplayName label exists.
            Retry.For(() => actualNickname = brasaZaApp.Main.DataSourcesMenu.Items[0].Get<WPFLabel>(SearchCriteria.ByAutomationId("DataSourceDisplayName")).Name, Constants.RetryDefaultTimeSpan);
            Assert.That(actualNickname, Is.EqualTo(expectedNickname));
        }

        [Then("I see the Update On Startup switch is (disabled|enabled)")]
        public void ThenISeeUpdateOnStartupSwitchIs(string enabledDisabled)
        {
            // The regex allows only "enabled" or "disabled", so the ternary maps them to
            // ToggleState.On and ToggleState.Off. No indeterminate state is ever expected.
            var expected = enabledDisabled == "enabled" ? ToggleState.On : ToggleState.Off;
            Assert.That(ScenarioContext.Current.Get<BrasaZaApp>("Application").Main.UpdateOnStartupSwitch.State, Is.EqualTo(expected));
        }

        /// <summary>
        /// The comparison is strictly greater, so a step value of "0" needs at least one row and a
        /// value of "5" needs six or more.
        /// </summary>
        [Then("the number of tag reads should be greater than \"(\\d+)\"")]
        public void ThenISeeTagReadsInTheReadWindow(int expectedNumberOfReads)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var actualReads = Retry.For(() => brasaZaApp.Main.InventoryTagReportsList.Items.Count, Constants.RetryDefaultTimeSpan);
            Assert.That(actualReads, Is.GreaterThan(expectedNumberOfReads), $"{actualReads} reads were found in the TagReportsWindow");
        }

        [Then("I can see an error message box")]
        public void CanSeeAnErrorMessageBox()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Presence of the error box is judged by whether reading the ErrorWindow property
            // completes without throwing. The property is read once, with no retry.
            Assert.That(() => brasaZaApp.Main.ErrorWindow, Throws.Nothing);
        }

        [Then("I do not see an error message box")]
        public void DoNotSeeAnErrorMessageBox()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // This asserts the opposite of the step that expects an error box: that reading
            // ErrorWindow throws.
            Assert.That(() => brasaZaApp.Main.ErrorWindow, Throws.Exception);
        }

        /// <summary>
        /// The pattern (\d+)\w{2} takes an ordinal such as "1st" or "3rd", keeping only the digits.
        /// The optional "(not )" group is empty or null when absent.
        /// </summary>
        [Then("I see the (\\d+)\\w{2} reader toggle switch is (not )?grayed out")]
        public void ThenISeeTheNthReaderToggleSwitchIsGrayedOut(int readerIndex, string grayedOut)
        {
            // If the text lacks "not ", the switch is expected to be grayed out, which means
            // Enabled must be false. With "not ", Enabled must be true.
            var expectedIsGrayedOut = string.IsNullOrWhiteSpace(grayedOut);
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var isEnabled = false;
            // The ordinal is one-based while Items is zero-based, so "2nd" reads Items[1]. "0th"
            // would give index -1.
            Retry.For(() => isEnabled = brasaZaApp.Main.DataSourcesMenu.Items[readerIndex - 1].Get<Button>(SearchCriteria.ByAutomationId("Switch")).Enabled, Constants.RetryDefaultTimeSpan);
            Assert.That(isEnabled, Is.EqualTo(!expectedIsGrayedOut));
        }

        /// <summary>
        /// Here an absent "(de)" group means "selected" and a present one means "deselected". For
        /// example, "is deselected" expects the Switch button's toggle state to be anything but On.
        /// </summary>
        [Then("I see the (\\d+)\\w{2} reader toggle switch is (de)?selected")]
        public void ThenISeeTheNthReaderToggleSwitchIsSelected(int readerIndex, string de)
        {
            var expectedIsChecked = string.IsNullOrWhiteSpace(de);
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            bool? isChecked = null;
            // isChecked is nullable so it stays null unless a read succeeds. A null result fails
            // the equality check against either true or false.
            Retry.For(() => isChecked = brasaZaApp.Main.DataSourcesMenu.Items[readerIndex - 1].Get<Button>(SearchCriteria.ByAutomationId("Switch")).State == ToggleState.On,
                Constants.RetryDefaultTimeSpan);
            Assert.That(isChecked, Is.EqualTo(expectedIsChecked));
        }

        [Then("I should be on the \"([^\"]+)\" page")]
        public void ThenIShouldBeOnThePage(string page)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Throwing while the selected showcase text differs makes Retry.For keep polling until
            // the page matches or the timeout ends.
            Retry.For(() =>
            {
                if (brasaZaApp.Main.ShowcasesMenu.SelectedItemText != page)
                {
                    throw new Exception();
                }
            }, Constants.RetryDefaultTimeSpan);
            // The text is read again after the retry so that a mismatch still produces an NUnit
            // assertion message showing both values.
            Assert.That(brasaZaApp.Main.ShowcasesMenu.SelectedItemText, Is.EqualTo(page));
        }

        [Then("the reader directory does not exist")]
        public void ThenTheReaderDirectoryDoesNotExist()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Only subdirectories of DataPath\ReaderProfiles are counted, so loose files in that
            // folder do not fail the step. The folder itself must exist, because
            // Directory.GetDirectories throws for a missing path.
            var profilesPath = Path.Combine(brasaZaApp.DataPath, "ReaderProfiles");
            Assert.That(Directory.GetDirectories(profilesPath), Is.Empty);
        }

        [Then("there is a data source error window with the text \"([^\"]+)\"")]
        public void ThenThereIsADataSourceErrorWindowWithTheText(string errorText)
        {
            // Replace {{READER}} with the reader hostname
            ILlamaFixture currentFixture;
            // Substitution only happens when a fixture was stored. Without one, any {{...}}
            // placeholder stays in the expected text and is compared literally.
            if (ScenarioContext.Current.TryGetValue("CurrentFixture", out currentFixture))
            {
                // The pattern is greedy, so everything from the first "{{" to the last "}}" is
                // replaced by one hostname. Text with two placeholders collapses into a single
                // substitution.
                errorText = Regex.Replace(errorText, "{{.*}}", currentFixture.Reader.Hostname);
            }

            // Replace \r\n in the string provided (e.g. they come through the test as 2 characters and the text contains 1) with the correct value
            errorText = errorText.Replace(@"\r\n", "\r\n");

            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The window content is cast to Label. A non-label content throws inside the retry
            // until the timeout.
            Assert.That(Retry.For(() => ((Label)brasaZaApp.Main.ErrorWindow.Content).Text, Constants.RetryDefaultTimeSpan), Is.EqualTo(errorText));
            // OK is clicked only after the assertion passes, so a failed match leaves the window
            // open for later steps.
            brasaZaApp.Main.ErrorWindow.OkButton.Click();
        }

        /// <summary>
        /// The boxes are checked in the order left, bottom, right, top, and the first mismatch
        /// stops the step. This means later sectors are not reported.
        /// </summary>
        [Then(@"all sectors text is ""([^""]+)""")]
        public void WhenAllSectorsTextIs(string textValue)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            foreach (var selector in new[] { "left", "bottom", "right", "top" })
            {
                Assert.That(SectorTextBox.FindSectorTextBox(selector, brasaZaApp).Text, Is.EqualTo(textValue));
            }
        }

        [Then("there is (an|no) \"([^\"]+)\" column")]
        public void ThenThereIsColumn(string anNo, string columnName)
        {
            // The regex allows only "an" or "no", so the comparison turns it into whether the
            // column must exist or must be absent.
            var expected = anNo == "an";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Columns are matched by their automation Name here. The hidden/shown column step
            // further down matches by Text instead.
            Assert.That(brasaZaApp.Main.InventoryTagReportsList.Header.Columns.Any(c => c.Name == columnName), Is.EqualTo(expected));
        }

        [Then("there is (an|no) option for \"(.*)\" in the tag report list context menu")]
        public void ThenThereIsNoOptionForInTheTagReportListContextMenu(string anNo, string columnName)
        {
            var expected = anNo == "an";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Only visible menu items count, so an option that exists but is collapsed or hidden
            // is treated as missing. The name must match exactly, including case.
            var contextMenu = brasaZaApp.Main.PopUpMenu.Items.Where(m => m.Visible).Select(m => m.Name);
            Assert.That(contextMenu.Contains(columnName), Is.EqualTo(expected));
        }

        [Then("I see the program version as \"(.*)\"")]
        public void ThenISeeTheProgramVersionAs(string expectedVersion)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.AboutVersion.Text, Is.EqualTo(expectedVersion));
        }

        [Then("I see the copyright as \"(.*)\"")]
        public void ThenISeeTheCopyrightAs(string expectedCopyright)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.AboutCopyright.Text, Is.EqualTo(expectedCopyright));
        }

        [Then("I see the impinj logo")]
        public void ThenISeeTheImpinjLogo()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The logo is judged present by having non-empty bounds. This is a layout check, not a
            // check of image content.
            Assert.That(brasaZaApp.Main.AboutLogo.Bounds, Is.Not.EqualTo(Rect.Empty));
        }

        [Then("the tag \"(.*)\" was read from the checked out machine")]
        public void ThenTheTagWasReadFromTheCheckedOutMachine(string epc)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
            // Single throws if no row or more than one row has this EPC. Inside Retry.For that
            // keeps polling until exactly one row exists, then compares its "Last Read From" cell
            // with the fixture hostname.
            Assert.That(Retry.For(() => brasaZaApp.Main.InventoryTagReportsList.Rows.Single(r => ((Label)r.Cells["EPC"]).Text == epc).Cells["Last Read From"].Text, Constants.RetryDefaultTimeSpan), Is.EqualTo(fixture.Reader.Hostname));
        }

        [Then("the tag \"(.*)\" was read from the different checked out machine")]
        public void ThenTheTagWasReadFromTheDifferentCheckedOutMachine(string epc)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
            // This is the same lookup as the previous step with the comparison reversed. It passes
            // for any reader hostname other than the current fixture's.
            Assert.That(Retry.For(() => brasaZaApp.Main.InventoryTagReportsList.Rows.Single(r => ((Label)r.Cells["EPC"]).Text == epc).Cells["Last Read From"].Text, Constants.RetryDefaultTimeSpan), Is.Not.EqualTo(fixture.Reader.Hostname));
        }

        [Then("there is an error window with the text \"(.*)\"")]
        public void ThenThereIsAnErrorWindowWithTheText(string errorText)
        {
            // Feature text carries a line break as the two characters backslash-r-backslash-n.
            // Replacing them with a real CR LF lets the expected text equal the label text.
            errorText = errorText.Replace(@"\r\n", "\r\n");
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // This step reads ErrorMessageBox rather than ErrorWindow, and does no placeholder
            // substitution.
            var errorLabel = Retry.For(() => brasaZaApp.Main.ErrorMessageBox.Content.Text, Constants.RetryDefaultTimeSpan);
            Assert.That(errorLabel, Is.EqualTo(errorText));

            // The box is dismissed only after a successful match.
            brasaZaApp.Main.ErrorMessageBox.OkButton.Click();
        }

        [Given("I click okay on the error window")]
        public void GivenIClickOkayOnTheErrorWindow()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // This step performs an action, not a check, and does no retry, so the error box must
            // already be present when it runs.
            brasaZaApp.Main.ErrorMessageBox.OkButton.Click();
        }

        [Then("there is no error window")]
        public void ThenThereIsNoErrorWindow()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The check looks for a window titled "Error" and is done once, so a box that appears
            // a moment later is not caught.
            Assert.That(brasaZaApp.Main.WindowExists("Error"), Is.False);
        }

        [Then("the menus are (enabled|disabled)")]
        public void ThenTheMenusAreEnabled(string enabledDisabled)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var expected = enabledDisabled == "enabled";
            // Only the showcases menu's Enabled flag stands in for "the menus".
            Assert.That(brasaZaApp.Main.ShowcasesMenu.Enabled, Is.EqualTo(expected));
        }

        [Then("the Unique Tags Plot is (hidden|shown)")]
        public void ThenTheUniqueTagsPlotIsHidden(string hiddenShown)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var expectedVisible = hiddenShown == "shown";
            Assert.That(brasaZaApp.Main.InventoryUniqueTagPlot.Visible, Is.EqualTo(expectedVisible));
        }

        /// <summary>
        /// For "valid", the tooltip error property must throw, meaning no error tooltip can be
        /// found. For "invalid", it must return non-empty text. The same pattern is used for the
        /// two low duty cycle fields below.
        /// </summary>
        [Then("the tag population is (valid|invalid)")]
        public void ThenTheTagPopulationIsInvalid(string validInvalid)
        {
            var expectValid = validInvalid == "valid";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            if (expectValid)
            {
                Assert.That(() => brasaZaApp.Main.TagPopulationLimitToolTipError, Throws.Exception);
            }
            else
            {
                Assert.That(brasaZaApp.Main.TagPopulationLimitToolTipError, Is.Not.Empty);
            }
        }

        [Then(@"the ""(.*)"" column is (hidden|shown)")]
        public void ThenTheRssiAverageColumnIsShown(string columnName, string hiddenShown)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var expectShown = hiddenShown == "shown";
            // Columns are compared by header Text, exactly and case-sensitively.
            Assert.That(brasaZaApp.Main.InventoryTagReportsList.Header.Columns.Select(c => c.Text).Contains(columnName), Is.EqualTo(expectShown));
        }

        [Then("Low Duty Cycle is (enabled|disabled)")]
        public void ThenLowDutyCycleIsDisabled(string enabledDisabled)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var expectShown = enabledDisabled == "enabled";
            // Despite the step wording "enabled", this reads the checkbox's Checked state, not its
            // Enabled property.
            Assert.That(brasaZaApp.Main.LowDutyCycleCheckBox.Checked, Is.EqualTo(expectShown));
        }

        [Then("the Empty Field Timeout text box is (enabled|disabled)")]
        public void ThenTheEmptyFieldTimeoutTextBoxIsDisabled(string enabledDisabled)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var expectShown = enabledDisabled == "enabled";
            Assert.That(brasaZaApp.Main.LowDutyCycleEmptyFieldTimeoutTextBox.Enabled, Is.EqualTo(expectShown));
        }

        [Then("the Field Ping Interval text box is (enabled|disabled)")]
        public void ThenTheFieldPingIntervalTextBoxIsDisabled(string enabledDisabled)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var expectShown = enabledDisabled == "enabled";
            Assert.That(brasaZaApp.Main.LowDutyCycleFieldPingInterval.Enabled, Is.EqualTo(expectShown));
        }

        /// <summary>
        /// For "valid", reading the tooltip error must throw. For "invalid", it must return text
        /// that is not empty.
        /// </summary>
        [Then("the Empty Field Timeout is (valid|invalid)")]
        public void ThenTheEmptyFieldTimeoutIsValid(string validInvalid)
        {
            var expectValid = validInvalid == "valid";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            if (expectValid)
            {
                Assert.That(() => brasaZaApp.Main.LowDutyCycleEmptyFieldTimeoutTextBoxToolTipError, Throws.Exception);
            }
            else
            {
                Assert.That(brasaZaApp.Main.LowDutyCycleEmptyFieldTimeoutTextBoxToolTipError, Is.Not.Empty);
            }
        }

        /// <summary>
        /// This follows the same valid/invalid convention as the Empty Field Timeout step, applied
        /// to the Field Ping Interval tooltip.
        /// </summary>
        [Then("the Field Ping Interval is (valid|invalid)")]
        public void ThenTheFieldPingIntervalIsValid(string validInvalid)
        {
            var expectValid = validInvalid == "valid";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            if (expectValid)
            {
                Assert.That(() => brasaZaApp.Main.LowDutyCycleFieldPingIntervalToolTipError, Throws.Exception);
            }
            else
            {
                Assert.That(brasaZaApp.Main.LowDutyCycleFieldPingIntervalToolTipError, Is.Not.Empty);
            }
        }

        /// <summary>
        /// This is bound as a Then step but performs a click. It clicks the first Button found
        /// inside the expander.
        /// </summary>
        [Then(@"I click the antenna expander button")]
        public void ClickTheAntennaExpanderButton()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            brasaZaApp.Main.AntennaListExpander.Get<Button>().Click();
        }

        /// <summary>
        /// The table needs AntennaId, TxPower and RxSensitivity columns. Each row finds the one
        /// list item whose label reads "Antenna " plus the id, and Single throws when there is none
        /// or more than one.
        /// </summary>
        [Then(@"the antennas have the following values:")]
        public void ThenTheAntennasHaveTheFollowingValues(Table table)
        {
            var antennaItems = ScenarioContext.Current.Get<BrasaZaApp>("Application").Main.AntennasListBox.Items;
            foreach (var tableRow in table.Rows)
            {
                var item = antennaItems.Single(i => i.Get<Label>(SearchCriteria.ByAutomationId("AntennaTextBlock")).Text == "Antenna " + tableRow["AntennaId"]);
                // Values are compared as displayed strings, so the table text must match the combo
                // box text character for character.
                Assert.That(item.Get<ComboBox>(SearchCriteria.ByAutomationId("PowerComboBox")).SelectedItemText, Is.EqualTo(tableRow["TxPower"]));
                Assert.That(item.Get<ComboBox>(SearchCriteria.ByAutomationId("SensitivityComboBox")).SelectedItemText, Is.EqualTo(tableRow["RxSensitivity"]));
            }
        }

        [Then(@"antenna (.*)'s tx power is set to (.*)")]
        public void ThenAntennaSTxPowerIsSetTo(int antennaId, int txPower)
        {
            // The antennas come from the "Antennas" context key, not from a fresh UI read, so an
            // earlier step must have stored that list.
            var antenna = ScenarioContext.Current.Get<ListItems>("Antennas").Single(i => i.Get<Label>(SearchCriteria.ByAutomationId("AntennaTextBlock")).Text == $"Antenna {antennaId}");
            // The expected text is the integer's default string, so a power of 30 must appear in
            // the combo box exactly as "30".
            Assert.That(antenna.Get<ComboBox>(SearchCriteria.ByAutomationId("PowerComboBox")).SelectedItemText, Is.EqualTo(txPower.ToString()));
        }

        [Then(@"antenna (.*)'s rx sensitivity is set to (.*)")]
        public void ThenAntennaSRxSensitivityIsSetTo(int antennaId, int rxSensitivity)
        {
            var antenna = ScenarioContext.Current.Get<ListItems>("Antennas").Single(i => i.Get<Label>(SearchCriteria.ByAutomationId("AntennaTextBlock")).Text == $"Antenna {antennaId}");
            // The rx sensitivity is compared in the same way as tx power, for example -70 against
            // "-70".
            Assert.That(antenna.Get<ComboBox>(SearchCriteria.ByAutomationId("SensitivityComboBox")).SelectedItemText, Is.EqualTo(rxSensitivity.ToString()));
        }

        /// <summary>
        /// The decimal part in the regex is required, so "-70" alone does not bind. It has to be
        /// written like "-70.0".
        /// </summary>
        [Then(@"all the antennas' Rx Sensitivity is (-?\d+(?:\.\d+))")]
        public void ThenAllTheAntennasRxSensitivityIs(double sensitivity)
        {
            var antennas = ScenarioContext.Current.Get<ListItems>("Antennas");
            foreach (var antenna in antennas)
            {
                var selectedSensitivity = antenna.Get<ComboBox>(SearchCriteria.ByAutomationId("SensitivityComboBox")).SelectedItemText;
                // The double is printed with the invariant culture, so "-70.0" parses to -70 and
                // is expected as "-70", while "-70.5" stays "-70.5".
                Assert.That(selectedSensitivity, Is.EqualTo(sensitivity.ToString(CultureInfo.InvariantCulture)));
            }
        }

        [Then("there are no tag logging files")]
        public void ThenThereAreNoTagLoggingFiles()
        {
            // Only the top level of the TagLogsPath folder is listed, so files in subfolders are
            // not seen.
            var tagLoggingFiles = Directory.GetFiles(ScenarioContext.Current.Get<string>("TagLogsPath"));
            Assert.That(tagLoggingFiles, Is.Empty);
        }

        [Then("there is a tag log file")]
        public void ThenThereIsATagLogFile()
        {
            // Any file whose path contains "unique_tag_log" is excluded. At least one other file
            // must remain, and each remaining file must be longer than zero bytes.
            var tagLogFilePath = Directory.GetFiles(ScenarioContext.Current.Get<string>("TagLogsPath")).Where(tl => !tl.Contains("unique_tag_log")).ToArray();
            Assert.That(tagLogFilePath, Has.Length.GreaterThan(0));

            foreach (var tagLogFile in tagLogFilePath)
            {
                Assert.That(new FileInfo(tagLogFile).Length, Is.GreaterThan(0));
            }
        }

        [Then("the directory got created and there is a tag log file")]
        public void ThenTheDirectoryGotCreatedAndThereIsATagLogFile()
        {
            // This is the same check as the tag log step, run against the path stored under
            // "InvalidTagLogsPath". Directory.GetFiles throws if that folder was not created.
            var tagLogFilePath = Directory.GetFiles(ScenarioContext.Current.Get<string>("InvalidTagLogsPath")).Where(tl => !tl.Contains("unique_tag_log")).ToArray();
            Assert.That(tagLogFilePath, Has.Length.GreaterThan(0));

            foreach (var tagLogFile in tagLogFilePath)
            {
                Assert.That(new FileInfo(tagLogFile).Length, Is.GreaterThan(0));
            }
        }

        [Then("a unique tag log file")]
        public void ThenAUniqueTagLogFile()
        {
            // This is the reverse filter: only files whose path contains "unique_tag_log" count,
            // and each must be non-empty.
            var tagLogFilePath = Directory.GetFiles(ScenarioContext.Current.Get<string>("TagLogsPath")).Where(tl => tl.Contains("unique_tag_log")).ToArray();
            Assert.That(tagLogFilePath, Has.Length.GreaterThan(0));

            foreach (var tagLogFile in tagLogFilePath)
            {
                Assert.That(new FileInfo(tagLogFile).Length, Is.GreaterThan(0));
            }
        }

        [Then("the Tag Logging toggle button is (checked|unchecked)")]
        public void ThenTheTagLoggingCheckboxIsUnchecked(string checkedUnchecked)
        {
            var expectedState = checkedUnchecked == "checked" ? ToggleState.On : ToggleState.Off;
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // A fixed half-second pause precedes a single read, with no retry. A toggle that
            // updates more slowly fails the step.
            Thread.Sleep(TimeSpan.FromMilliseconds(500));
            Assert.That(brasaZaApp.Main.TagLogging.State, Is.EqualTo(expectedState));
        }

        /// <summary>
        /// The "an?" pattern accepts both "a" and "an", and the extension capture must start with a
        /// dot, such as ".ext".
        /// </summary>
        [Then("there is an? \"(\\..*)\" file for the (.*)st Reader")]
        public void ThenThereIsAnRddFileForTheStReader(string fileExt, int reader)
        {
            // Reader numbers start at one, and zero or a negative number throws before any file
            // access.
            if (reader <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(reader));
            }

            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
            var diagnosticsPath = ScenarioContext.Current.Get<string>("DiagnosticsPath");
            var fileNamePrefix = brasaZaApp.Main.DiagnosticsPrefix.Text;

            // The search is in DiagnosticsPath\<fixture hostname> with the pattern prefix*ext,
            // where the prefix is read from the app's DiagnosticsPrefix field. Exactly one match
            // is required, and it must be non-empty.
            var files = Directory.GetFiles(Path.Combine(diagnosticsPath, fixture.Reader.Hostname),
                fileNamePrefix + "*" + fileExt);
            Assert.That(files, Has.Length.EqualTo(1));
            Assert.That(new FileInfo(files[0]).Length, Is.GreaterThan(0));
        }

        [Then("the (.+) label is (visible|missing)")]
        public void ThenTheLabelIsVisibleMissing(string labelName, string missingOrVisible)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Both inputs are lowercased, so "Visible" and "visible" behave the same.
            var shouldBeVisible = missingOrVisible.ToLower() == "visible";
            bool isVisible;
            switch (labelName.ToLower())
            {
                // "antenna hub enabled" is the only recognized label. Any other name throws
                // ArgumentException, which fails the step rather than asserting.
                case "antenna hub enabled":
                    isVisible = brasaZaApp.Main.AntennaHubEnabledLabel.Visible;
                    break;
                default:
                    {
                        throw new ArgumentException(labelName);
                    }
            }

            Assert.That(isVisible, Is.EqualTo(shouldBeVisible));
        }

        [Then("the region is \"(.*)\"")]
        public void ThenTheRegionIs(string region)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The region text is compared exactly as displayed, with no retry.
            var actualRegion = brasaZaApp.Main.DataSourceRegion.Text;
            Assert.That(actualRegion, Is.EqualTo(region));
        }

        [Then("the GPO Control is (shown|missing)")]
        public void ThenTheGpoControlIsShown(string shownMissing)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var shouldBeShown = shownMissing == "shown";
            // Visibility of the whole GPO control group is checked, not of its individual
            // controls.
            Assert.That(brasaZaApp.Main.GpoControlGroup.Visible, Is.EqualTo(shouldBeShown));
        }

        [Then("there is a message stating Antenna Hub is (shown|missing)")]
        public void ThenThereIsAMessageStatingAntennaHubIsEnabled(string shownMissing)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var shouldBeShown = shownMissing == "shown";
            Assert.That(brasaZaApp.Main.GpoAntennaHubTextBlock.Visible, Is.EqualTo(shouldBeShown));
        }

        [Then("GPI (.*) for (Start|Stop) is (Checked|Unchecked)")]
        public void ThenGpiForStartIsChecked(int gpi, string trigger, string checkedUnchecked)
        {
            // The feature number is one-based, so it is lowered by one to index GpiList.Rows. "GPI
            // 1" reads Rows[0].
            gpi--;

            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var shouldBeChecked = checkedUnchecked == "Checked";

            // The trigger word builds the automation id, giving "StartRadioButton" or
            // "StopRadioButton".
            var automationId = trigger + "RadioButton";
            Assert.That(brasaZaApp.Main.GpiList.Rows[gpi].Get<RadioButton>(SearchCriteria.ByAutomationId(automationId)).IsSelected, Is.EqualTo(shouldBeChecked));
        }

        [Then("GPI (.*) checkbox for (Start|Stop) is (Checked|Unchecked)")]
        public void ThenGpiCheckboxForStartIsChecked(int gpi, string trigger, string checkedUnchecked)
        {
            // This uses the same one-based to zero-based conversion as the radio button step.
            gpi--;

            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var shouldBeChecked = checkedUnchecked == "Checked";

            // The checkbox ids are "StartTriggerCheckbox" and "StopTriggerCheckbox".
            var automationId = trigger + "TriggerCheckbox";
            Assert.That(brasaZaApp.Main.GpiList.Rows[gpi].Get<CheckBox>(SearchCriteria.ByAutomationId(automationId)).Checked, Is.EqualTo(shouldBeChecked));
        }

        [Then("there is no GPI to configure")]
        public void ThenThereIsNoGpiToConfigure()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The GPI list being hidden is taken to mean there is no GPI to configure. The next
            // step makes the same check.
            Assert.That(brasaZaApp.Main.GpiList.Visible, Is.False);
        }

        [Then("the GPI trigger list view is not visible")]
        public void ThenTheGpiTriggerListViewIsNotVisible()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.GpiList.Visible, Is.False);
        }

        [Then("the total runs textbox should be disabled and contain \"([^\"]+)\"")]
        public void ThenTheTotalRunsTextboxShouldBeDisabledAndContain(string expectedTotalRuns)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Both conditions must hold. A disabled box with the wrong text fails on the second
            // assertion.
            Assert.That(brasaZaApp.Main.TotalRunsTextBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.TotalRunsTextBox.Text, Is.EqualTo(expectedTotalRuns));
        }

        [Then("all of the controls in the time group should be disabled")]
        public void ThenAllOfTheControlsInTheTimeGroupShouldBeDisabled()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Each control is asserted in turn, and the first enabled one stops the step.
            Assert.That(brasaZaApp.Main.OnTimeTextBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.OffTimeTextBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.StartDelayTextBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.BeepOnStartCheckBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.TotalRunsTextBox.Enabled, Is.False);
        }

        [Then("all of the controls in the power group should be disabled")]
        public void ThenAllOfTheControlsInThePowerGroupShouldBeDisabled()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Each of the three power combo boxes must be disabled, and the first enabled one
            // stops the step.
            Assert.That(brasaZaApp.Main.StartPowerComboBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.EndPowerComboBox.Enabled, Is.False);
            Assert.That(brasaZaApp.Main.PowerStepComboBox.Enabled, Is.False);
        }

        [Then("all the antennas are disabled")]
        public void ThenAllTheAntennasForAllAreDisabled()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Each picker item is represented by the first CheckBox inside it.
            var checkBoxes = brasaZaApp.Main.AntennaPickerListBox.Items.Select(i =>
                i.Get<CheckBox>(SearchCriteria.Indexed(0))).ToList();
            // Has.All passes on an empty collection, so a picker with no items also satisfies this
            // step.
            Assert.That(checkBoxes, Has.All.Property("Checked").EqualTo(false));
        }

        /// <summary>
        /// The regex always supplies both groups, so the -1 default for id is not reached through a
        /// feature step.
        /// </summary>
        [Then(@"all the antennas for (Sector|Ring) (\d+) are disabled")]
        public void ThenAllTheAntennasForSectorOrRingAreDisabled(string sectorRingAll, int id = -1)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
            // A reader model string containing "R680" selects ReaderModel.XArray, and anything
            // else selects ReaderModel.XSpan. That choice decides which antenna ids belong to a
            // sector or ring.
            var model = fixture.Reader.Model.Contains("R680")
                ? ReaderModel.XArray
                : ReaderModel.XSpan;

            var checkBoxes = brasaZaApp.Main.AntennaPickerListBox.Items.Select(i =>
                i.Get<CheckBox>(SearchCriteria.Indexed(0))).ToList();

            List<CheckBox> filteredCheckBoxes;
            switch (sectorRingAll)
            {
                case "Sector":
                    var sectorAntennaIds = AntennaUtilities.GetAntennaIdsBySector((ushort)id, model);
                    // Checkbox text is parsed as the antenna id. Text that is not a ushort throws
                    // FormatException, and only boxes whose id is in the sector set are kept.
                    filteredCheckBoxes = checkBoxes.Where(c => sectorAntennaIds.Contains(ushort.Parse(c.Text))).ToList();
                    break;

                case "Ring":
                    // A ring lookup takes an array of rings, so the single id is wrapped in a
                    // one-element array.
                    var ringAntennaIds = AntennaUtilities.GetAntennaIdsByRing(new[] { (ushort)id }, model);
                    filteredCheckBoxes = checkBoxes.Where(c => ringAntennaIds.Contains(ushort.Parse(c.Text))).ToList();
                    break;

                default: throw new ArgumentException("Unknown parameter", nameof(sectorRingAll));
            }

            Assert.That(filteredCheckBoxes, Has.All.Property("Checked").EqualTo(false));
        }

        [Then("the antennas \"(.*)\" are missing from the antenna list")]
        public void ThenTheAntennasAreMissingFromTheAntennaList(string antennas)
        {
            // The masked list is split on spaces and commas with empties dropped, so "1, 3"
            // becomes "1" and "3". The antenna list text is split the same way.
            var maskedAntennas = antennas.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var antennaList = ScenarioContext.Current.Get<BrasaZaApp>("Application").Main.AntennaList.Text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // Is.Not.SubsetOf passes when at least one masked antenna is absent from the list. It
            // does not need every listed antenna to be missing.
            Assert.That(maskedAntennas, Is.Not.SubsetOf(antennaList));
        }

        [Then("the Test Continuous Tx Controls are (enabled|disabled)")]
        public void ThenTheTestContinuousTxAreDisabled(string enabledDisabled)
        {
            var expected = enabledDisabled == "enabled";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The group box's Enabled flag stands for all Continuous Tx controls.
            Assert.That(brasaZaApp.Main.TestContinuousGroupBox.Enabled, Is.EqualTo(expected));
        }

        [Then("the Engineering Credentials are (enabled|disabled)")]
        public void ThenTheEngineeringCredentialsAreDisabled(string enabledDisabled)
        {
            var expected = enabledDisabled == "enabled";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The group box's Enabled flag stands for all the engineering credential controls.
            Assert.That(brasaZaApp.Main.EngineeringModeGroupBox.Enabled, Is.EqualTo(expected));
        }

        [Then("the table rows and columns are the following")]
        public void ThenTheTableRowsAndColumnsAreTheFollowing(Table table)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // "AddedDataSources" must hold the fixtures in the order they were added, because
            // "reader-N" in the table is used as a zero-based index into that list.
            var fixtures = ScenarioContext.Current.Get<List<ILlamaFixture>>("AddedDataSources");

            // Zip stops at the shorter sequence, so extra rows in either the table or the grid are
            // not compared. The same holds for cells within a row below.
            var zippedRows =
                table.Rows.Zip(
                    brasaZaApp.Main.InventoryTableViewDataGrid.Rows,
                    (expectedRow, actualRow) => new { Actual = actualRow, Expected = expectedRow }
                    );

            foreach (var rows in zippedRows)
            {
                var zippedCols =
                    rows.Actual.Cells.Zip(
                        rows.Expected.Values,
                        (cell, expectedValue) => new { Actual = cell.Text, Expected = expectedValue });

                foreach (var cols in zippedCols)
                {
                    // A cell such as "reader-1" is expected to show the hostname of fixtures[1].
                    // Regex.Match searches anywhere in the cell text.
                    var readerMatch = Regex.Match(cols.Expected, "reader-(\\d+)");
                    if (readerMatch.Success)
                    {
                        var readerIndex = int.Parse(readerMatch.Groups[1].Value);
                        Assert.That(cols.Actual, Is.EqualTo((fixtures[readerIndex]).Reader.Hostname));
                    }
                    else
                    {
                        // A count with a percentage, such as "12 (40.00 %)", becomes a regex that
                        // accepts the cell with or without the space before the percent sign.
                        var countPercentMatch = Regex.Match(cols.Expected, "(\\d+) \\((\\d+\\.\\d+)\\s?%\\)");
                        if (countPercentMatch.Success)
                        {
                            Assert.That(cols.Actual, Does.Match($@"{countPercentMatch.Groups[1]} \({countPercentMatch.Groups[2]}\s?%\)"));
                        }
                        else
                        {
                            // Any cell that matches neither form is compared as exact text.
                            Assert.That(cols.Actual, Is.EqualTo(cols.Expected));
                        }
                    }
                }
            }
        }

        [Then("the table view totals are:")]
        public void ThenTheTableViewTotalsAre(Table table)
        {
            // The table needs "column" and "value" headers. Single throws when a total row is
            // missing or duplicated.
            var expectedAllFilesCount = table.Rows.Single(r => r["column"] == "All Files")["value"];
            var expectedAllFilePercentage = table.Rows.Single(r => r["column"] == "All Files Percentage")["value"];
            var expectedOverallTotal = table.Rows.Single(r => r["column"] == "Overall Total")["value"];

            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            Assert.That(brasaZaApp.Main.AllFilesCountLabel.Text, Is.EqualTo(expectedAllFilesCount));

            // The regex needs digits on both sides of the separator before the percent sign. For
            // example, "25.5 %" captures "25.5", and the assertion fails if nothing matches.
            var percentMatch = Regex.Match(expectedAllFilePercentage, "(\\d+.\\d+)\\s?%");
            Assert.That(percentMatch.Success, Is.True);
            // The captured percent is divided by 100 and printed invariantly, so "25.5 %" expects
            // the label to read "0.255". double.Parse uses the current culture.
            Assert.That(brasaZaApp.Main.AllFilesPercentageLabel.Text, Is.EqualTo((double.Parse(percentMatch.Groups[1].Value) / 100).ToString(CultureInfo.InvariantCulture)));
            
            Assert.That(brasaZaApp.Main.OverallTotalCountLabel.Text, Is.EqualTo(expectedOverallTotal));
        }

        [Then("there is no table view total")]
        public void ThenThereIsNoTableViewTotal()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // All three total labels must be hidden, and the first visible one stops the step.
            Assert.That(brasaZaApp.Main.AllFilesCountLabel.Visible, Is.False);
            Assert.That(brasaZaApp.Main.AllFilesPercentageLabel.Visible, Is.False);
            Assert.That(brasaZaApp.Main.OverallTotalCountLabel.Visible, Is.False);
        }

        [Then(@"""(.*)"" is (selected|deselected)")]
        public void ThenIsSelected(string setting, string selectedDeselected)
        {
            var expected = selectedDeselected == "selected";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            
            // The radio button is found by its visible text, which must match the quoted setting
            // exactly.
            Assert.That(brasaZaApp.Main.RadioButtonByText(setting).IsSelected, Is.EqualTo(expected));
        }

        [Then(@"""(.*)"" is (toggled|untoggled)")]
        public void ThenIsToggleUnToggle(string setting, string toggledUnToggled)
        {
            // "toggled" expects ToggleState.On, and "untoggled" expects ToggleState.Off.
            var expected = toggledUnToggled == "toggled" ? ToggleState.On : ToggleState.Off;
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Only two setting names are recognized. Any other throws ArgumentException instead of
            // asserting.
            switch (setting)
            {
                case "Flip rows and columns":
                    Assert.That(brasaZaApp.Main.FlipRowsAndColumns.State, Is.EqualTo(expected));
                    break;
                case "Show totals row":
                    Assert.That(brasaZaApp.Main.ShowTotalsRow.State, Is.EqualTo(expected));
                    break;
                default:
                    throw new ArgumentException("Invalid setting.", nameof(setting));
            }
        }

        [Then("I can click on the Retry button again")]
        public void ThenICanClickOnTheRetryButtonAgain()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // The button must be both visible and enabled to pass.
            Assert.That(brasaZaApp.Main.RetryButton.Visible, Is.True);
            Assert.That(brasaZaApp.Main.RetryButton.Enabled, Is.True);
        }

        [Then("I can see the correct tag model in the tag memory access group box header")]
        public void ThenICanSeeTheCorrectTagModelInTheTagMemoryAccessGroupBoxHeader()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // The group box header must equal this exact literal, including spacing around the
            // colons.
            Assert.That(brasaZaApp.Main.TagMemoryAccessGroupBox.Name, Is.EqualTo("Class E2 : Impinj : Monza 4D"));
        }
    }
}
