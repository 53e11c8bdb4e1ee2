/*
 * Binds Gherkin step phrases to UI automation of the application's reader, antenna, sector,
 * filter, radar and tag-read settings. Each step fetches the running application object that
 * scenario setup stored in ScenarioContext under "Application". It then drives or inspects
 * controls exposed by its Main object through TestStack.White. When steps type text, pick combo
 * items or click toggles, and Then steps assert the current text, selection or toggle state. The
 * per-antenna power and sensitivity steps instead read a second context entry, "Antennas", which
 * only the list-of-antennas step fills, so that step must run earlier in the scenario.
 */
using System;
using System.Globalization;
using System.Linq;
using TechTalk.SpecFlow;
using NUnit.Framework;
using BrasaZa.FunctionalTests.Support;
using TestStack.White.UIItems;
using TestStack.White.UIItems.ListBoxItems;
using System.Windows.Automation;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.Utility;
using TestStack.White.Configuration;

namespace BrasaZa.FunctionalTests.Steps
{
    /// <summary>
    /// SpecFlow discovers step definitions only on classes marked Binding; this class keeps no
    /// fields, so all state passed between steps lives in ScenarioContext.Current.
    /// </summary>
    [Binding]
    public sealed class DataSourceConfigurationSteps
    {
        #region "Search Mode"
        /// <summary>
        /// The capture [^"]+ takes everything between the quotes and needs at least one character;
        /// Select then picks the combo item whose text equals it.
        /// </summary>
        [When(@"I change the search mode to ""([^""]+)""")]
        public void WhenIChangeTheSearchModeTo(string searchMode)
        {
            // Get fails when nothing was stored under "Application", so every step here depends on
            // scenario setup having launched the application and registered it under that key.
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            appContext.Main.SearchMode.Select(searchMode);
        }

        [When(@"I change the session to ""([^""]+)""")]
        public void WhenIChangeTheSessionTo(string session)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            appContext.Main.Session.Select(session);
        }

        [When(@"I change the RF mode to ""([^""]+)""")]
        public void WhenIChangeTheRfModeTo(string rfMode)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            appContext.Main.RfMode.Select(rfMode);
        }

        [When(@"I put (\d+) frequency channels in reduced power mode")]
        public void WhenIPutFrequencyChannelInReducedPowerMode(int numChannels)
        {  // this in terms of the indicie of the item in the list.
            // Checks the first numChannels entries by position, indexes 0 to numChannels - 1; for
            // 3 it checks items 0, 1 and 2. Channels are chosen by their order in the list, not by
            // frequency, and a count of 0 checks nothing.
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            for (int i = 0; i < numChannels; i++)
            {
                appContext.Main.FrequencyChannels.Items[i].Check();
            }
        }

        [When(@"I specify the following antennas ""([^""]+)""")]
        public void WhenISpecifyTheFollowingAntennas(string antennaList)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Assigning Text replaces the box's whole content with the raw quoted text; nothing is
            // split or validated here, so any parsing of the list is left to the application.
            appContext.Main.AntennaList.Text = antennaList;
        }

        [Then(@"the antenna list is ""([^""]+)""")]
        public void ThenTheAntennaListIs(string antennaListString)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Compares the full text exactly, so spacing and separators in the feature file must
            // match what the box shows after the application has processed the input.
            Assert.That(appContext.Main.AntennaList.Text, Is.EqualTo(antennaListString));
        }

        [Then(@"the antenna list is empty")]
        public void ThenTheAntennaListIsEmpty()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Is.Empty on a string passes only for a zero-length text.
            Assert.That(appContext.Main.AntennaList.Text, Is.Empty);
        }

        [When(@"I disable the following antennas ""([^""]+)""")]
        public void WhenISpecifyTheFollowingDisabledAntennas(string disabledAntennaList)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.DisabledAntennaList.Text = disabledAntennaList;
        }

        [Then(@"the disabled antenna list is ""([^""]+)""")]
        public void ThenTheDisabledAntennaListIs(string disabledAntennaList)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.DisabledAntennaList.Text, Is.EqualTo(disabledAntennaList));
        }

        [Then(@"the disabled antenna list is empty")]
        public void ThenTheDisabledAntennaListIsEmpty()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.DisabledAntennaList.Text, Is.Empty);
        }

        /// <summary>
        /// SpecFlow converts the (.*) capture to int before the call, so the box receives the
        /// normalised number; a captured 007 arrives as 7 and is written as "7".
        /// </summary>
        [When(@"I set the compute window to (.*)")]
        public void WhenISetTheComputeWindowTo(int computeWindow)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.ComputeWindow.Text = computeWindow.ToString();
        }

        /// <summary>
        /// The expected value goes through the same int round trip, so the box must show plain
        /// digits, for example "256", for the string comparison to pass.
        /// </summary>
        [Then(@"the compute window is (.*)")]
        public void ThenTheComputeWindowIs(int computeWindow)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.ComputeWindow.Text,Is.EqualTo(computeWindow.ToString()));
        }

        [When(@"I set the reader height to (.*)")]
        public void WhenISetTheReaderHeightTo(int height)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.Height.Text = height.ToString();
        }

        [Then(@"the reader height is (.*)")]
        public void ThenTheReaderHeightIs(int height)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.Height.Text, Is.EqualTo(height.ToString()));
        }

        /// <summary>
        /// The regex admits only enable or disable, so the comparison maps enable to true and
        /// disable to false with no third case possible.
        /// </summary>
        [When(@"I (enable|disable) the location update report")]
        public void WhenIEnableDisableTheLocationUpdateReport(string enableDisable)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.EnableLocationUpdateReport.Checked = enableDisable == "enable";
        }

        [Then(@"the location update report is (enabled|disabled)")]
        public void ThenTheLocationUpdateReportIsEnabledDisabled(string enabledDisabled)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.EnableLocationUpdateReport.Checked, Is.EqualTo(enabledDisabled == "enabled"));
        }
        #endregion

        #region Sector filter

        [Given(@"the filter mode is set to ""([^""]+)""")]
        public void GivenTheFilterModeIsSetTo(string mode)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            
            // As a Given this only establishes the precondition: Select runs only when the combo's
            // current text differs, so a scenario already in the mode sees no UI change.
            if (brasaZaApp.Main.FilterMode.SelectedItemText != mode)
            {
                brasaZaApp.Main.FilterMode.Select(mode);
            }
        }

        [When(@"I click sector ""([^""]+)""")]
        public void WhenIClickSector(int sector)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // The index is the sector number minus 2 because the list is zero-based and holds no
            // row for sector 1: sector 2 is index 0, sector 5 is index 3, so the step addresses
            // sectors 2 and up.
            brasaZaApp.Main.SectorListBox.Select(sector - 2);  // Sector 1 is hidden
            Assert.That(brasaZaApp.Main.SectorListBox.SelectedItem.Get<WPFLabel>(SearchCriteria.ByAutomationId("SectorTextBlock")).Text, Is.EqualTo(sector.ToString()));  // selecting the list box doesn't also check it
            brasaZaApp.Main.SectorListBox.SelectedItem.Get<WPFLabel>(SearchCriteria.ByAutomationId("SectorTextBlock")).Click();  // check it
            // After the label click, the item's own text must also read the sector number,
            // confirming that the click landed on the intended row.
            Assert.That(brasaZaApp.Main.SectorListBox.SelectedItem.Text, Is.EqualTo(sector.ToString()));
        }

        /// <summary>
        /// Drives every sector toggle to match the comma-separated list: listed sectors end up on
        /// and all others end up off.
        /// </summary>
        [When(@"the enabled sectors are ""([^""]+)""")]
        public void GivenTheEnabledSectorsAre(string enabledSectors)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var items = brasaZaApp.Main.SectorListBox.Items;
            // Split(',') keeps spaces, so "2,4" works but "2, 4" yields " 4", which matches no
            // label; the list must be written without spaces.
            var sectorStrings = enabledSectors.Split(',');
            foreach (var item in items)
            {
                // Each row is read through its own toggle button and text block, found by
                // automation id inside the item; the text block holds the sector number compared
                // against the list.
                var button = item.Get<Button>(SearchCriteria.ByAutomationId("SectorToggleButton"));
                var thisSectorString = item.Get<WPFLabel>(SearchCriteria.ByAutomationId("SectorTextBlock")).Text;

                // Clicks only when the state differs, so each button is toggled at most once. For
                // "2,4" with sector 2 off, 3 on and 4 on, 2 is clicked on, 3 is clicked off and 4
                // is left alone.
                if (sectorStrings.Contains(thisSectorString) && button.State == ToggleState.Off)
                {
                    button.Click();
                }
                else if (!sectorStrings.Contains(thisSectorString) && button.State == ToggleState.On)
                {
                    button.Click();
                }
            }
        }

        [Then(@"sectors ""([^""]+)"" are (enabled|disabled)")]
        public void ThenSectorsAreEnabled(string sectorStrings, string enabledDisabled)
        {
            // The regex admits only enabled or disabled, mapping them to the toggle states On and
            // Off.
            var state = enabledDisabled == "enabled" ? ToggleState.On : ToggleState.Off;
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var items = brasaZaApp.Main.SectorListBox.Items;
            var sectorStringsList = sectorStrings.Split(',');
            foreach (var item in items)
            {
                var button = item.Get<Button>(SearchCriteria.ByAutomationId("SectorToggleButton"));
                var thisSectorString = item.Get<WPFLabel>(SearchCriteria.ByAutomationId("SectorTextBlock")).Text;

                // Only rows whose label is in the list are asserted; unlisted sectors may be in
                // any state without affecting the result.
                if (sectorStringsList.Contains(thisSectorString))
                {
                    Assert.That(button.State, Is.EqualTo(state));
                }
            }
        }

        #endregion

        #region Filter tab

        [When(@"I change the filter mode to ""([^""]+)""")]
        public void WhenIChangeTheFilterModeTo(string mode)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            brasaZaApp.Main.FilterMode.Select(mode);
        }

        [Then(@"filter ""(.*)"" is (enabled|disabled)")]
        public void ThenFilterIsEnabled(string filtersString, string enabledDisabled)
        {
            bool isEnabled = enabledDisabled == "enabled";
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            // Unlike the sector steps, names are split on commas with empty entries dropped and
            // each one trimmed, so "Filter 1, Filter 2," yields "Filter 1" and "Filter 2".
            var filters = filtersString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim());

            foreach (var filter in filters)
            {
                switch (filter)
                {
                    case "Filter 1":
                        // Retry.For re-runs the assertion until it passes or
                        // Constants.RetryDefaultTimeSpan elapses, letting the first filter box
                        // settle after a mode change; the four companion controls are then
                        // asserted once each without waiting.
                        Retry.For(() => Assert.That(brasaZaApp.Main.Filter1.Enabled, Is.EqualTo(isEnabled)), Constants.RetryDefaultTimeSpan);
                        Assert.That(brasaZaApp.Main.Filter1Length.Enabled, Is.EqualTo(isEnabled));
                        Assert.That(brasaZaApp.Main.Filter1Offset.Enabled, Is.EqualTo(isEnabled));
                        Assert.That(brasaZaApp.Main.Filter1MemoryBank.Enabled, Is.EqualTo(isEnabled));
                        Assert.That(brasaZaApp.Main.Filter1Options.Enabled, Is.EqualTo(isEnabled));
                        // The step passes only when every named filter and its length, offset,
                        // memory bank and options controls all share the expected enabled state.
                        continue;
                    case "Filter 2":
                        Retry.For(() => Assert.That(brasaZaApp.Main.Filter2.Enabled, Is.EqualTo(isEnabled)), Constants.RetryDefaultTimeSpan);
                        Assert.That(brasaZaApp.Main.Filter2Length.Enabled, Is.EqualTo(isEnabled));
                        Assert.That(brasaZaApp.Main.Filter2Offset.Enabled, Is.EqualTo(isEnabled));
                        Assert.That(brasaZaApp.Main.Filter2MemoryBank.Enabled, Is.EqualTo(isEnabled));
                        Assert.That(brasaZaApp.Main.Filter2Options.Enabled, Is.EqualTo(isEnabled));
                        continue;
                    default:
                        // Any name other than Filter 1 or Filter 2 fails the step by throwing
                        // instead of being skipped.
                        throw new ArgumentException("filter");
                }
            }
        }

        /// <summary>
        /// (Filter \d) accepts any single digit, but only Filter 1 and Filter 2 reach a control and
        /// other digits throw in default. The value capture (.*) also accepts an empty string,
        /// which clears the box.
        /// </summary>
        [When(@"I set (Filter \d) to ""(.*)""")]
        public void WhenISetFilterTo(string filterString, string filter)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            switch (filterString)
            {
                case "Filter 1":
                    brasaZaApp.Main.Filter1.Text = filter;
                    break;
                case "Filter 2":
                    brasaZaApp.Main.Filter2.Text = filter;
                    break;
                default:
                    throw new ArgumentException("filterString");
            }
        }

        /// <summary>
        /// SpecFlow binds the quoted length as int, so non-numeric text fails binding before any UI
        /// change, and the box receives the int's plain digits.
        /// </summary>
        [When(@"I set the (Filter \d) length to ""([^""]+)""")]
        public void WhenISetTheFilterLengthTo(string filterString, int length)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            switch (filterString)
            {
                case "Filter 1":
                    brasaZaApp.Main.Filter1Length.Text = length.ToString();
                    break;
                case "Filter 2":
                    brasaZaApp.Main.Filter2Length.Text = length.ToString();
                    break;
                default:
                    throw new ArgumentException("filterString");

            }
        }

        [Then(@"the (Filter \d) length is set to ""([^""]+)""")]
        public void ThenTheFilterLengthIsSetTo(string filterString, int length)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            switch (filterString)
            {
                case "Filter 1":
                    Assert.That(brasaZaApp.Main.Filter1Length.Text, Is.EqualTo(length.ToString()));
                    break;
                case "Filter 2":
                    Assert.That(brasaZaApp.Main.Filter2Length.Text, Is.EqualTo(length.ToString()));
                    break;
                default:
                    throw new ArgumentException("filterString");
            }
        }

        [When(@"I set the (Filter \d) offset to ""([^""]+)""")]
        public void WhenISetTheFilterOffsetTo(string filterString, int offset)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            switch (filterString)
            {
                case "Filter 1":
                    brasaZaApp.Main.Filter1Offset.Text = offset.ToString();
                    break;
                case "Filter 2":
                    brasaZaApp.Main.Filter2Offset.Text = offset.ToString();
                    break;
                default:
                    throw new ArgumentException("filterString");
            }
        }

        /// <summary>
        /// The memory bank is chosen by item text through Select, so the quoted name must match a
        /// combo entry exactly.
        /// </summary>
        [When(@"I set the (Filter \d) memory bank to ""([^""]+)""")]
        public void WhenISetTheFilterMemoryBankTo(string filterString, string memoryBank)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            switch (filterString)
            {
                case "Filter 1":
                    brasaZaApp.Main.Filter1MemoryBank.Select(memoryBank);
                    break;
                case "Filter 2":
                    brasaZaApp.Main.Filter2MemoryBank.Select(memoryBank);
                    break;
                default:
                    throw new ArgumentException("filterString");
            }
        }
        #endregion

        #region "Radar Settings tab"
        [When(@"I set the field of view to ""([^""]+)""")]
        public void WhenISetTheFieldOfViewTo(string fov)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            brasaZaApp.Main.FieldOfView.Select(fov);
        }

        /// <summary>
        /// Bound to both Given and Then, so as a Given it asserts instead of selecting, and the
        /// scenario fails at once unless the field of view already holds the value.
        /// </summary>
        [Given(@"the field of view is ""([^""]+)""")]
        [Then(@"the field of view is ""([^""]+)""")]
        public void ThenTheFieldOfViewIs(string fov)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.FieldOfView.SelectedItemText, Is.EqualTo(fov));
        }

        [When(@"I set the direction mode to ""([^""]+)""")]
        public void WhenISetTheDirectionModeTo(string dm)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            brasaZaApp.Main.DirectionMode.Select(dm);
        }

        /// <summary>
        /// As with the field of view, the Given form checks the current direction mode rather than
        /// setting it.
        /// </summary>
        [Given(@"the direction mode is ""([^""]+)""")]
        [Then(@"the direction mode is ""([^""]+)""")]
        public void ThenTheDirectionModeIs(string dm)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.DirectionMode.SelectedItemText, Is.EqualTo(dm));
        }
        #endregion

        /// <summary>
        /// The raw captured text is written unchanged for all three settings, without numeric
        /// conversion, so whatever follows "to" in the step lands in the box as typed.
        /// </summary>
        [When(@"I set the reader tag (Age Interval|Update Interval|Population Limit) to (.*)")]
        public void WhenISetTheTagReadSettingTo(string tagReadSetting, string intervalSeconds)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            switch (tagReadSetting)
            {
                case "Age Interval":
                    brasaZaApp.Main.TagAgeInterval.Text = intervalSeconds;
                    break;
                case "Update Interval":
                    brasaZaApp.Main.TagUpdateInterval.Text = intervalSeconds;
                    break;
                case "Population Limit":
                    brasaZaApp.Main.TagPopulationLimit.Text = intervalSeconds;
                    break;
                default:
                    throw new ArgumentException("tagReadSetting");
            }
        }

        /// <summary>
        /// Given and Then share this body, so as a Given it checks the current value instead of
        /// setting it; each comparison is on the exact text.
        /// </summary>
        [Given(@"the reader tag (Age Interval|Update Interval|Population Limit) number is (.*)")]
        [Then(@"the reader tag (Age Interval|Update Interval|Population Limit) number is (.*)")]
        public void ThenTheTagReadSettingIs(string tagReadSetting, string intervalSeconds)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");

            switch (tagReadSetting)
            {
                case "Age Interval":
                    Assert.That(brasaZaApp.Main.TagAgeInterval.Text, Is.EqualTo(intervalSeconds));
                    break;
                case "Update Interval":
                    Assert.That(brasaZaApp.Main.TagUpdateInterval.Text, Is.EqualTo(intervalSeconds));
                    break;
                case "Population Limit":
                    Assert.That(brasaZaApp.Main.TagPopulationLimit.Text, Is.EqualTo(intervalSeconds));
                    break;
                default:
                    throw new ArgumentException("tagReadSetting");
            }
        }

        [Then(@"the search mode combo box will be set to ""(.*)""")]
        public void ThenTheSearchModeComboBoxWillBeSetTo(string searchMode)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.SearchMode.SelectedItemText, Is.EqualTo(searchMode));
        }

        [Then(@"the session combo box will be set to ""(.*)""")]
        public void ThenTheSessionComboBoxWillBeSetTo(string session)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.Session.SelectedItemText, Is.EqualTo(session));
        }

        [Then(@"the RF mode combo box will be set to ""(.*)""")]
        public void ThenTheRfModeComboBoxWillBeSetTo(string rfMode)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.RfMode.SelectedItemText, Is.EqualTo(rfMode));
        }
        /// <summary>
        /// The quoted value is bound as int, and the box text is compared with its plain string
        /// form.
        /// </summary>
        [Then(@"the tag population text box will be set to ""(.*)""")]
        public void ThenTheTagPopulationTextBoxWillBeSetTo(int tagPopulation)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(appContext.Main.TagPopulationLimit.Text, Is.EqualTo(tagPopulation.ToString()));
        }

        [When(@"I change the tag population to be (.*)")]
        public void WhenIChangeTheTagPopulationToBe(int tagPopulation)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.TagPopulationLimit.Text = tagPopulation.ToString();
        }

        /// <summary>
        /// Reads the ListItems stored under "Antennas" by the list-of-antennas step. Single needs
        /// exactly one row labelled "Antenna N": antennaId 3 looks for "Antenna 3", and zero or
        /// several matches throw. The power is picked by the text of txPower, so 30 selects "30".
        /// </summary>
        [Given(@"I set antenna (.*)'s tx power to (.*)")]
        public void GivenISetAntennaSTxPowerTo(int antennaId, int txPower)
        {
            ScenarioContext.Current.Get<ListItems>("Antennas")
                                         .Single(i => i.Get<Label>(SearchCriteria.ByAutomationId("AntennaTextBlock")).Text == string.Format("Antenna {0}", antennaId))
                                         .Get<ComboBox>(SearchCriteria.ByAutomationId("PowerComboBox")).Select(txPower.ToString());
        }

        [Then(@"Max Sensitivity checked state is (checked|unchecked)")]
        public void ThenMaxSensitivityCheckedStateIs(string stateAsString)
        {
            // Maps the text to the toggle state the checkbox must report: checked to On, unchecked
            // to Off.
            var expected = stateAsString == "checked" ? ToggleState.On : ToggleState.Off;

            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var checkboxState = appContext.Main.MaxRxSensitivity.State;
            Assert.That(checkboxState, Is.EqualTo(expected));
        }

        [Given(@"I set antenna (.*)'s rx sensitivity to (.*)")]
        public void GivenISetAntennaSRxSensitivityTo(int antennaId, int rxSensitivity)
        {
            // Uses the same row lookup as the tx power step, but picks the value in the row's
            // sensitivity combo by the text of rxSensitivity, for example -70 selects "-70".
            ScenarioContext.Current.Get<ListItems>("Antennas")
                                    .Single(i => i.Get<Label>(SearchCriteria.ByAutomationId("AntennaTextBlock")).Text == string.Format("Antenna {0}", antennaId))
                                    .Get<ComboBox>(SearchCriteria.ByAutomationId("SensitivityComboBox")).Select(rxSensitivity.ToString());
        }

        [Given(@"the list of antennas")]
        public void GivenTheListOfAntennas()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The button inside the expander is clicked before AntennasListBox.Items is read, and
            // the items are stored under "Antennas" for the per-antenna steps.
            appContext.Main.AntennaListExpander.Get<Button>().Click();
            var antennaList = appContext.Main.AntennasListBox.Items;
            ScenarioContext.Current.Set(antennaList, "Antennas");
        }

        /// <summary>
        /// The group after the digits has no ?, so a decimal part is required: "-70.5" matches but
        /// "-70" does not. The parsed double is formatted with the current UI culture to name the
        /// combo item, so -70.5 becomes "-70,5" under a comma-decimal culture and -70.0 becomes
        /// "-70".
        /// </summary>
        [When(@"I change the Rx Sensitivity to (-?\d+(?:\.\d+))")]
        public void WhenIChangeTheRxSensitivityTo(double sensitivity)
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.RxSensitivity.Select(sensitivity.ToString(CultureInfo.CurrentUICulture));
        }

        [When(@"I click the Max Rx Sensitivity checkbox")]
        public void WhenIClickTheMaxRxSensitivityCheckBox()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Click flips the checkbox from whatever state it has, so the result depends on the
            // prior state; the Max Sensitivity Then step asserts the outcome.
            appContext.Main.MaxRxSensitivity.Click();
        }

        [When(@"I check the Enable FastID checkbox")]
        public void WhenICheckTheEnableFastIDCheckbox()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // These check steps also only click, so they leave the box checked only when it starts
            // unchecked.
            appContext.Main.FastId.Click();
        }

        [When(@"I check the Phase Data checkbox")]
        public void WhenICheckThePhaseDataCheckbox()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.PhaseDataAngleCheckBox.Click();
        }

        [When(@"I check the Doppler Frequency checkbox")]
        public void WhenICheckTheDopplerFrequencyCheckbox()
        {
            var appContext = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            appContext.Main.DopplerFrequencyCheckBox.Click();
        }
    }
}
