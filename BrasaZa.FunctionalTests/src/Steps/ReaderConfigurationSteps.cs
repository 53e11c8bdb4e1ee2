/*
 * Defines SpecFlow step bindings that drive the BrasaZa desktop UI through TestStack.White and
 * check reader profile settings in two ways: through the UI combo boxes and through an Atlas
 * client built for the fixture's reader. Every step reads its shared state from
 * ScenarioContext.Current: the running application under "Application", the lab fixture under
 * "CurrentFixture", the working directory under "WorkingDirectory" and the active profile name
 * under "CurrentProfile". The profile-creation step is what stores "CurrentProfile", so the
 * Atlas-backed antenna steps depend on it having run earlier in the scenario. UI reads that may
 * lag behind a change are wrapped in Retry.For with the shared default timeout. The import steps
 * write profile files that a later file-dialog step selects.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Impinj.Atlas;
using BrasaZa.FunctionalTests.Support;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using TechTalk.SpecFlow;
using TestStack.White;
using TestStack.White.InputDevices;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.UIItems.TabItems;
using TestStack.White.UIItems.WindowItems;
using TestStack.White.Utility;
using TestStack.White.WindowsAPI;

namespace BrasaZa.FunctionalTests.Steps
{
    /// <summary>
    /// The Binding attribute lets SpecFlow find these step methods, and deriving from
    /// TechTalk.SpecFlow.Steps supplies the Given method that GivenAProfileOfIsCreated uses to run
    /// other steps by their text.
    /// </summary>
    [Binding]
    public sealed class ReaderConfigurationSteps : TechTalk.SpecFlow.Steps
    {
        /// <summary>
        /// The regex captures everything between the quotes, so a profile name may contain spaces
        /// but not a double quote.
        /// </summary>
        [Given(@"I select profile ""([^""]+)""")]
        [When(@"I select profile ""([^""]+)""")]
        public void WhenISelectProfile(string profileName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The selection is passed to Retry.For with the default timespan, so the step can
            // tolerate a combo box that is not ready yet instead of failing on the first try.
            Retry.For(() => brasaZaApp.Main.ProfileComboBox.Select(profileName), Constants.RetryDefaultTimeSpan);
        }

        [When(@"I select power ""([^""]+)""")]
        public void WhenISelectPower(string powerLevel)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Unlike profile selection, this call is not retried, so the power combo box must
            // already be usable when the step runs.
            brasaZaApp.Main.TxPowerComboBox.Select(powerLevel);
        }

        [Then(@"the frequency combo box says (Enabled|Disabled)")]
        public void ThenTheFrequencyComboBoxSays(string enabledDisabled)
        {
            // The step regex only admits the words Enabled or Disabled, so an exact Equals is
            // enough to tell which one was given.
            var isEnabled = enabledDisabled.Equals("Enabled");
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The combo box's editable text is read inside Retry.For, and the ternary expects the
            // same word that appeared in the step, "Enabled" or "Disabled".
            Assert.That(Retry.For(() => brasaZaApp.Main.FrequencyChannels.EditableText, Constants.RetryDefaultTimeSpan),
                isEnabled ? Is.EqualTo("Enabled") : Is.EqualTo("Disabled"));
        }

        [Given(@"enter ""([^""]+)"" as the new configuration name")]
        [When(@"enter ""([^""]+)"" as the new configuration name")]
        public void WhenEnterAsTheNewConfigurationName(string newConfigurationName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Typing into the profile combo box and then pressing Return is how a new name is
            // committed. GivenAProfileOfIsCreated runs this step right after clicking Copy.
            brasaZaApp.Main.ProfileComboBox.Enter(newConfigurationName);
            // The Return key goes to whatever window has keyboard focus, so the combo box must
            // still hold focus after Enter.
            Keyboard.Instance.PressSpecialKey(KeyboardInput.SpecialKeys.RETURN);
        }

        /// <summary>
        /// StepDefinition binds this method to Given, When and Then, which lets
        /// GivenAProfileOfIsCreated call it as a Given step.
        /// </summary>
        [StepDefinition(@"the selected profile is ""([^""]+)""")]
        public void WhenTheSelectedProfileIs(string profileName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The Retry.For result is ignored. It only allows time for the selection to settle,
            // and the real check is the assertion on the next line.
            Retry.For(() => brasaZaApp.Main.ProfileComboBox.SelectedItemText.Equals(profileName), Constants.RetryDefaultTimeSpan);
            Assert.That(brasaZaApp.Main.ProfileComboBox.SelectedItemText, Is.EqualTo(profileName));
        }

        [StepDefinition(@"the selected power is ""([^""]+)""")]
        public void WhenTheSelectedPowerIs(string powerLevel)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // This check reads the current selection once, with no retry.
            Assert.That(brasaZaApp.Main.TxPowerComboBox.SelectedItemText, Is.EqualTo(powerLevel));
        }

        [Then(@"the selected power is the appropriate max power level")]
        public void ThenTheSelectedPowerIsTheAppropriateMaxPowerLevel()
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The power source string comes from the lab fixture, not from the UI, and it decides
            // which maximum values are accepted below.
            var powerSource = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture").GetPowerSource("reader");
            switch (powerSource)
            {
                // For "poe", either "31.5" or "30" passes. For example, a selected power of "32.5"
                // fails here even though it would pass under "outlet".
                case "poe":
                    Assert.That(
                        string.Equals(brasaZaApp.Main.TxPowerComboBox.SelectedItemText, "31.5") ||
                        string.Equals(brasaZaApp.Main.TxPowerComboBox.SelectedItemText, "30"),
                        Is.True);
                    break;
                // For "outlet", either "32.5" or "31.5" passes, so "31.5" is valid for both power
                // sources.
                case "outlet":
                    Assert.That(
                        string.Equals(brasaZaApp.Main.TxPowerComboBox.SelectedItemText, "32.5") ||
                        string.Equals(brasaZaApp.Main.TxPowerComboBox.SelectedItemText, "31.5"),
                        Is.True);
                    break;
                // Any other value, including null, fails the step and prints the value inside
                // quotes.
                default:
                    Assert.Fail($"Unknown power source \"{powerSource}\"");
                    break;
            }
        }

        /// <summary>
        /// The optional group "( not)?" decides which assertion runs. When it does not match,
        /// SpecFlow passes an empty string, which means the profile must be present.
        /// </summary>
        [Then(@"profile ""([^""]+)"" is( not)? listed")]
        public void ThenProfileIsNotListed(string profileName, string notListedString)
        {
            var isListed = string.IsNullOrEmpty(notListedString);
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            if (isListed)
            {
                // Item texts are projected so the membership test compares the visible names
                // exactly, including case.
                Assert.That(brasaZaApp.Main.ProfileComboBox.Items.Select(i => i.Text),
                    Has.Member(profileName));
            }
            else
            {
                Assert.That(brasaZaApp.Main.ProfileComboBox.Items.Select(i => i.Text),
                    Has.No.Member(profileName));
            }
        }

        /// <summary>
        /// Despite the Given/When wording, this step only asserts the current search mode and never
        /// changes it.
        /// </summary>
        [Given(@"the search mode is ""([^""]+)""")]
        [When(@"the search mode is ""([^""]+)""")]
        [Then(@"the search mode is ""([^""]+)""")]
        public void GivenTheSearchModeIs(string searchMode)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.SearchMode.SelectedItemText, Is.EqualTo(searchMode));
        }

        /// <summary>
        /// Like the search mode step, this only compares the selected session text and does not set
        /// it.
        /// </summary>
        [Given(@"the session is ""([^""]+)""")]
        [When(@"the session is ""([^""]+)""")]
        [Then(@"the session is ""([^""]+)""")]
        public void GivenTheSessionIs(string session)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.Session.SelectedItemText, Is.EqualTo(session));
        }

        /// <summary>
        /// This is a When step, but it only asserts the selected RF mode and leaves it unchanged.
        /// </summary>
        [When(@"the RF mode is ""([^""]+)""")]
        public void WhenTheRfModeIs(string rfMode)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            Assert.That(brasaZaApp.Main.RfMode.SelectedItemText, Is.EqualTo(rfMode));
        }

        [Then(@"the list of the RF modes is:")]
        public void ThenTheListOfTheRfModesIs(Table table)
        {
            // Each row of the step table must have an "RF Modes" column; a row without it makes
            // the lookup throw.
            var expectedModes = table.Rows.Select(r => r["RF Modes"]);
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var actualModes = brasaZaApp.Main.RfMode.Items.Select(rm => rm.Text);
            // Is.EquivalentTo ignores order but counts duplicates. Table rows A, B match UI items
            // B, A, but not the items A, B, B.
            Assert.That(actualModes, Is.EquivalentTo(expectedModes));
        }

        [Then(@"the list of the RF modes does not have:")]
        public void ThenTheListOfTheRfModesDoesNotHave(Table table)
        {
            var missingModes = table.Rows.Select(r => r["RF Modes"]);
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var allModes = brasaZaApp.Main.RfMode.Items.Select(rm => rm.Text);
            // Except removes every listed mode from the UI list (and any duplicates). If none of
            // the unwanted modes is present, the result equals the full list. For example, UI
            // modes {A, B, C} minus table {D} is still {A, B, C} and the step passes, but minus
            // {B} it is {A, C} and the step fails.
            var actualModes = allModes.Except(missingModes);
            Assert.That(actualModes, Is.EqualTo(allModes).AsCollection,
                            "RF modes are listed that shouldn't be for the reader.");
        }

        /// <summary>
        /// This composite step creates a profile through the UI and records its name, so later
        /// steps can look the same profile up on the reader.
        /// </summary>
        [Given(@"a profile of ""(.*)"" is created")]
        public void GivenAProfileOfIsCreated(string profileName)
        {
            // The three steps run in this order: Copy creates a new entry, the name is typed and
            // committed, then the selection is checked. Entering a name without first clicking
            // Copy would not create a profile.
            Given("I click the Copy button");
            Given($@"enter ""{profileName}"" as the new configuration name");
            Given($@"the selected profile is ""{profileName}""");
            // Only after the selection check passes is "CurrentProfile" stored. The Atlas antenna
            // steps and ThenThereAreAntennasOnTheReader read it and fail if it is missing.
            ScenarioContext.Current.Set(profileName, "CurrentProfile");
        }

        [Given(@"there (?:is|are) (\d+) antenna on the atlas reader")]
        public async Task GivenThereIsOneAntennaOnTheAtlasReader(int numOfAntennas)
        {
            var llamaFixture = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture");
            var atlasClient = HelperMethods.GetAtlasClient(llamaFixture.Reader);
            var currentProfile = ScenarioContext.Current.Get<string>("CurrentProfile");
            // The preset for the current profile is fetched from the reader, changed in memory,
            // and then written back with a PUT below.
            var profile = await atlasClient.ProfilesInventoryPresetsGetAsync(currentProfile);
            var currentAntennaCount = profile.AntennaConfigs.Count;
            // Antennas are only ever added, never removed. If the profile already has as many as
            // requested or more, it is written back unchanged.
            if (profile.AntennaConfigs.Count < numOfAntennas)
            {
                // New ports continue from the current count. With 2 existing configs and 4
                // requested, the loop adds ports 3 and 4. This assumes the existing ports are
                // numbered 1 to the current count.
                for (var i = currentAntennaCount + 1; i <= numOfAntennas; i++)
                {
                    // Each added antenna gets the same fixed settings: an estimated tag population
                    // of 1 and a TransmitPowerCdbm value of 2000.
                    profile.AntennaConfigs.Add(new InventoryAntennaConfiguration { AntennaPort = i, EstimatedTagPopulation = 1, TransmitPowerCdbm = 2000 });
                }
            }

            // NUnit runs the async delegate, waits for the PUT to finish, and fails the step if
            // the call throws, for example when the reader rejects the preset.
            Assert.That(async () => await atlasClient.ProfilesInventoryPresetsPutAsync(currentProfile, profile), Throws.Nothing);
        }

        [Given("the maximum configured antennas on the atlas reader")]
        public async Task GivenTheMaximumConfiguredAntennasOnTheAtlasReader()
        {
            var llamaFixture = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture");
            var atlasClient = HelperMethods.GetAtlasClient(llamaFixture.Reader);
            var currentProfile = ScenarioContext.Current.Get<string>("CurrentProfile");
            var profile = await atlasClient.ProfilesInventoryPresetsGetAsync(currentProfile);
            var currentAntennaCount = profile.AntennaConfigs.Count;
            // The upper limit comes from the reader's own JSON schema for inventory profiles,
            // following properties → antennaConfigs → items → properties → antennaPort → maximum.
            // If any of these levels is absent, the chain throws instead of producing a number.
            var maxAntennaConfiguredOnReader = ((JObject) (await atlasClient.ProfilesInventoryAsync()).Schema)["properties"]["antennaConfigs"]["items"]["properties"]["antennaPort"]["maximum"].Value<int>();

            // The filling works the same way as in the numbered-antenna step, but up to the schema
            // maximum. With 1 existing config and a maximum of 4, ports 2, 3 and 4 are added.
            if (profile.AntennaConfigs.Count < maxAntennaConfiguredOnReader)
            {
                for (var i = currentAntennaCount + 1; i <= maxAntennaConfiguredOnReader; i++)
                {
                    profile.AntennaConfigs.Add(new InventoryAntennaConfiguration { AntennaPort = i, EstimatedTagPopulation = 1, TransmitPowerCdbm = 2000 });
                }
            }

            Assert.That(async () => await atlasClient.ProfilesInventoryPresetsPutAsync(currentProfile, profile), Throws.Nothing);
        }

        [When(@"I add (.*) antenna")]
        public void WhenIAddAntenna(int numOfAntennaToAdd)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The starting count is taken from the antennas list box before any clicks. The loop
            // bounds only control how many clicks happen.
            var existingNumAntenna = brasaZaApp.Main.AntennasListBox.Items.Count;
            // The loop runs exactly numOfAntennaToAdd times. With 2 existing antennas and 3 to
            // add, i goes from 3 to 5 and Add is clicked three times; with 0 to add, it is never
            // clicked.
            for (var i = existingNumAntenna + 1; i <= numOfAntennaToAdd + existingNumAntenna; i++)
            {
                brasaZaApp.Main.AddAntennaButton.Click();
            }
        }

        [Given(@"I change the antenna port of antenna config (.*) to (.*)")]
        public void WhenIChangeTheAntennaPortOfAntennaConfigTo(int antennaConfigIndex, int antennaPort)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The port is written as text into the antenna box at the given index. The step does
            // not check that the index exists or that the application accepts the value.
            brasaZaApp.Main.AntennaTextBoxByIndex(antennaConfigIndex).Text = antennaPort.ToString();
        }

        [Then(@"there are (.*) antennas on the reader")]
        public void ThenThereAreAntennasOnTheReader(int expectedNumOfAntennas)
        {
            var llamaFixture = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture");
            var atlasClient = HelperMethods.GetAtlasClient(llamaFixture.Reader);
            var currentProfile = ScenarioContext.Current.Get<string>("CurrentProfile");
            // The preset is fetched again on each retry, blocking on the async call with
            // GetAwaiter().GetResult(), so a count the reader has not saved yet gets time to
            // appear.
            Assert.That(Retry.For(() => atlasClient.ProfilesInventoryPresetsGetAsync(currentProfile).GetAwaiter().GetResult().AntennaConfigs.Count == expectedNumOfAntennas,
                Constants.RetryDefaultTimeSpan), Is.True);
            // Assert.Pass ends the step at once by throwing NUnit's success exception, so nothing
            // placed after it would run.
            Assert.Pass();
        }

        [When(@"I click Low Duty Cycle")]
        public void WhenIEnableLowDutyCycle()
        {
             // Clicking toggles the check box, so this step turns Low Duty Cycle off if it is
             // already on.
             ScenarioContext.Current.Get<BrasaZaApp>("Application").Main.LowDutyCycleCheckBox.Click();
        }

        [When(@"I change the Empty Field Timeout to be (.*)")]
        public void WhenIChangeTheEmptyFieldTimeoutToBe(int emptyFieldTimeout)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // The integer is written as text with ToString(). It is only set in the box, and
            // whatever commits it to the profile happens elsewhere.
            brasaZaApp.Main.LowDutyCycleEmptyFieldTimeoutTextBox.Text = emptyFieldTimeout.ToString();
        }

        [When(@"I change the Field Ping Interval to be (.*)")]
        public void WhenIChangeTheFieldPingIntervalToBe(int fieldPingInterval)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // Like the empty field timeout, the interval is only typed into its text box, not
            // checked or saved here.
            brasaZaApp.Main.LowDutyCycleFieldPingInterval.Text = fieldPingInterval.ToString();
        }

        [Then(@"There are (.*) profiles in the configuration list")]
        public void ThenThereAreXNumberOfProfiles(int expectedProfiles)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            // This counts every entry in the profile combo box, so any profile added earlier in
            // the scenario, such as one made by GivenAProfileOfIsCreated, is part of the total.
            Assert.That(brasaZaApp.Main.ProfileComboBox.Items.Count, Is.EqualTo(expectedProfiles));
        }

        [Then(@"the ""([^""]+)"" profile gets exported to the destination correctly")]
        public void ThenTheProfileGetsExportedToTheDestinationCorrectly(string filename)
        {
            var workingDirectory = ScenarioContext.Current.Get<string>("WorkingDirectory");
            // The export may finish after the step starts, so the file's existence in the working
            // directory is polled within the default retry time.
            Assert.That(Retry.For(() => File.Exists(Path.Combine(workingDirectory, filename)), Constants.RetryDefaultTimeSpan), Is.True);
        }

        [Given(@"an importable profile ""([^""]+)"" exists in the working directory")]
        public void GivenAnImportableProfileExistsInTheWorkingDirectory(string profileName)
        {
            var workingDirectory = ScenarioContext.Current.Get<string>("WorkingDirectory");
            var fixture = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture");
            // The reader fixture's antenna hub is disabled before the profile file is written.
            fixture.Reader.DisableAntennaHub();
            // The file is a fixed JSON document named "Imported Profile". Its
            // Content.ConfigurationString holds escaped XML settings with four enabled antenna
            // ports, and the file name comes from the step.
            File.WriteAllText(Path.Combine(workingDirectory, profileName), "{\"Name\":\"Imported Profile\",\"Content\":{\"ConfigurationString\":\"<?xml version=\\\"1.0\\\" encoding=\\\"utf-16\\\"?><Settings xmlns:xsi=\\\"http://www.w3.org/2001/XMLSchema-instance\\\" xmlns:xsd=\\\"http://www.w3.org/2001/XMLSchema\\\"><AutoStart><Mode>None</Mode><GpiPortNumber>0</GpiPortNumber><GpiLevel>false</GpiLevel><FirstDelayInMs>0</FirstDelayInMs><PeriodInMs>0</PeriodInMs><UtcTimestamp>0</UtcTimestamp></AutoStart><AutoStop><Mode>None</Mode><DurationInMs>0</DurationInMs><GpiPortNumber>0</GpiPortNumber><GpiLevel>false</GpiLevel><Timeout>0</Timeout></AutoStop><RfMode>4</RfMode><SearchMode>DualTarget</SearchMode><Session>3</Session><TagPopulationEstimate>7</TagPopulationEstimate><LowDutyCycle><IsEnabled>false</IsEnabled><EmptyFieldTimeoutInMs>500</EmptyFieldTimeoutInMs><FieldPingIntervalInMs>200</FieldPingIntervalInMs></LowDutyCycle><Filters><Mode>None</Mode><TagFilter1><BitPointer>0</BitPointer><BitCount>0</BitCount><MemoryBank>Reserved</MemoryBank><FilterOp>Match</FilterOp></TagFilter1><TagFilter2><BitPointer>0</BitPointer><BitCount>0</BitCount><MemoryBank>Reserved</MemoryBank><FilterOp>Match</FilterOp></TagFilter2></Filters><Report><IncludeAntennaPortNumber>true</IncludeAntennaPortNumber><IncludeChannel>true</IncludeChannel><IncludeFirstSeenTime>true</IncludeFirstSeenTime><IncludeLastSeenTime>false</IncludeLastSeenTime><IncludePeakRssi>true</IncludePeakRssi><IncludeSeenCount>false</IncludeSeenCount><IncludeFastId>false</IncludeFastId><IncludePhaseAngle>false</IncludePhaseAngle><IncludeDopplerFrequency>false</IncludeDopplerFrequency><IncludeGpsCoordinates>false</IncludeGpsCoordinates><IncludePcBits>false</IncludePcBits><IncludeCrc>false</IncludeCrc><Mode>Individual</Mode><OptimizedReadOps /></Report><Antennas><Antenna><IsEnabled>true</IsEnabled><PortNumber>1</PortNumber><PortName>Antenna Port 1</PortName><TxPowerInDbm>30</TxPowerInDbm><RxSensitivityInDbm>-80</RxSensitivityInDbm><MaxRxSensitivity>false</MaxRxSensitivity><MaxTxPower>false</MaxTxPower></Antenna><Antenna><IsEnabled>true</IsEnabled><PortNumber>2</PortNumber><PortName>Antenna Port 2</PortName><TxPowerInDbm>30</TxPowerInDbm><RxSensitivityInDbm>-80</RxSensitivityInDbm><MaxRxSensitivity>false</MaxRxSensitivity><MaxTxPower>false</MaxTxPower></Antenna><Antenna><IsEnabled>true</IsEnabled><PortNumber>3</PortNumber><PortName>Antenna Port 3</PortName><TxPowerInDbm>30</TxPowerInDbm><RxSensitivityInDbm>-80</RxSensitivityInDbm><MaxRxSensitivity>false</MaxRxSensitivity><MaxTxPower>false</MaxTxPower></Antenna><Antenna><IsEnabled>true</IsEnabled><PortNumber>4</PortNumber><PortName>Antenna Port 4</PortName><TxPowerInDbm>30</TxPowerInDbm><RxSensitivityInDbm>-80</RxSensitivityInDbm><MaxRxSensitivity>false</MaxRxSensitivity><MaxTxPower>false</MaxTxPower></Antenna></Antennas><Gpis><Gpi><IsEnabled>true</IsEnabled><DebounceInMs>10</DebounceInMs><PortNumber>1</PortNumber></Gpi><Gpi><IsEnabled>true</IsEnabled><DebounceInMs>10</DebounceInMs><PortNumber>2</PortNumber></Gpi></Gpis><Gpos><Gpo><Mode>Normal</Mode><GpoPulseDurationMsec>0</GpoPulseDurationMsec><PortNumber>1</PortNumber></Gpo></Gpos><Keepalives><Enabled>false</Enabled><PeriodInMs>0</PeriodInMs><EnableLinkMonitorMode>false</EnableLinkMonitorMode><LinkDownThreshold>0</LinkDownThreshold></Keepalives><HoldReportsOnDisconnect>false</HoldReportsOnDisconnect><TxFrequenciesInMhz /><ReducedPowerFrequenciesInMhz /><SpatialConfig><Mode>Inventory</Mode><Placement><HeightCm>400</HeightCm><FacilityXLocationCm>0</FacilityXLocationCm><FacilityYLocationCm>0</FacilityYLocationCm><OrientationDegrees>0</OrientationDegrees></Placement><Location><ComputeWindowSeconds>10</ComputeWindowSeconds><TagAgeIntervalSeconds>20</TagAgeIntervalSeconds><UpdateIntervalSeconds>5</UpdateIntervalSeconds><UpdateReportEnabled>true</UpdateReportEnabled><EntryReportEnabled>true</EntryReportEnabled><ExitReportEnabled>true</ExitReportEnabled><DiagnosticReportEnabled>false</DiagnosticReportEnabled><MaxTxPower>false</MaxTxPower><TxPowerInDbm>30</TxPowerInDbm><DisabledAntennaList /><LocationAlgorithmControl /></Location><Direction><EnabledSectorIDs /><TagAgeIntervalSeconds>20</TagAgeIntervalSeconds><UpdateIntervalSeconds>5</UpdateIntervalSeconds><UpdateReportEnabled>true</UpdateReportEnabled><EntryReportEnabled>true</EntryReportEnabled><ExitReportEnabled>true</ExitReportEnabled><FieldOfView>Wide</FieldOfView><Mode>HighPerformance</Mode><TagPopulationLimit>0</TagPopulationLimit><DiagnosticReportEnabled>false</DiagnosticReportEnabled><MaxTxPower>false</MaxTxPower><TxPowerInDbm>30</TxPowerInDbm></Direction></SpatialConfig></Settings>\"},\"Version\":\"1.0.0\"}");
        }

        [Given(@"an importable R120 default profile named ""([^""]+)"" exists in the working directory with SingleTarget searchmode")]
        public void GivenAnImportableR120DuplicateDefaultProfileExistsInTheWorkingDirectory(string fileName)
        {
            var workingDirectory = ScenarioContext.Current.Get<string>("WorkingDirectory");
            var newReader = ScenarioContext.Current.Get<Impinj.LabManager.ILlamaFixture>("CurrentFixture");
            // The JSON here is named "Default" and sets SearchMode to SingleTarget with a single
            // antenna, matching what the step text promises. Unlike the other import step, this
            // one leaves the antenna hub unchanged.
            File.WriteAllText(Path.Combine(workingDirectory, fileName), "{\"Name\":\"Default\",\"Content\":{\"ConfigurationString\":\"<?xml version=\\\"1.0\\\" encoding=\\\"utf-16\\\"?><Settings xmlns:xsi=\\\"http://www.w3.org/2001/XMLSchema-instance\\\" xmlns:xsd=\\\"http://www.w3.org/2001/XMLSchema\\\"><AutoStart><Mode>None</Mode><GpiPortNumber>0</GpiPortNumber><GpiLevel>false</GpiLevel><FirstDelayInMs>0</FirstDelayInMs><PeriodInMs>0</PeriodInMs><UtcTimestamp>0</UtcTimestamp></AutoStart><AutoStop><Mode>None</Mode><DurationInMs>0</DurationInMs><GpiPortNumber>0</GpiPortNumber><GpiLevel>false</GpiLevel><Timeout>0</Timeout></AutoStop><ReaderMode>MaxThroughput</ReaderMode><RfMode>1002</RfMode><SearchMode>SingleTarget</SearchMode><Session>1</Session><TagPopulationEstimate>32</TagPopulationEstimate><LowDutyCycle><IsEnabled>false</IsEnabled><EmptyFieldTimeoutInMs>500</EmptyFieldTimeoutInMs><FieldPingIntervalInMs>200</FieldPingIntervalInMs></LowDutyCycle><Filters><Mode>None</Mode><TagFilter1><BitPointer>32</BitPointer><BitCount>0</BitCount><MemoryBank>Epc</MemoryBank><FilterOp>Match</FilterOp></TagFilter1><TagFilter2><BitPointer>32</BitPointer><BitCount>0</BitCount><MemoryBank>Epc</MemoryBank><FilterOp>Match</FilterOp></TagFilter2><TagSelectFilters /></Filters><TruncatedReply><IsEnabled>false</IsEnabled><Gen2v2TagsOnly>true</Gen2v2TagsOnly><EpcLengthInWords>0</EpcLengthInWords><BitPointer>0</BitPointer></TruncatedReply><Report><IncludeAntennaPortNumber>true</IncludeAntennaPortNumber><IncludeChannel>true</IncludeChannel><IncludeFirstSeenTime>true</IncludeFirstSeenTime><IncludeLastSeenTime>false</IncludeLastSeenTime><IncludePeakRssi>true</IncludePeakRssi><IncludeSeenCount>false</IncludeSeenCount><IncludeFastId>false</IncludeFastId><IncludePhaseAngle>false</IncludePhaseAngle><IncludeDopplerFrequency>false</IncludeDopplerFrequency><IncludeGpsCoordinates>false</IncludeGpsCoordinates><IncludePcBits>false</IncludePcBits><IncludeCrc>false</IncludeCrc><Mode>Individual</Mode><OptimizedReadOps /></Report><Antennas><Antenna><IsEnabled>true</IsEnabled><PortNumber>1</PortNumber><PortName>Antenna Port 1</PortName><TxPowerInDbm>30</TxPowerInDbm><RxSensitivityInDbm>-80</RxSensitivityInDbm><MaxRxSensitivity>false</MaxRxSensitivity><MaxTxPower>false</MaxTxPower></Antenna></Antennas><Gpis><Gpi><IsEnabled>true</IsEnabled><DebounceInMs>0</DebounceInMs><PortNumber>1</PortNumber></Gpi><Gpi><IsEnabled>true</IsEnabled><DebounceInMs>0</DebounceInMs><PortNumber>2</PortNumber></Gpi><Gpi><IsEnabled>true</IsEnabled><DebounceInMs>0</DebounceInMs><PortNumber>3</PortNumber></Gpi><Gpi><IsEnabled>true</IsEnabled><DebounceInMs>0</DebounceInMs><PortNumber>4</PortNumber></Gpi></Gpis><Gpos><Gpo><Mode>Normal</Mode><GpoPulseDurationMsec>0</GpoPulseDurationMsec><PortNumber>1</PortNumber></Gpo><Gpo><Mode>Normal</Mode><GpoPulseDurationMsec>0</GpoPulseDurationMsec><PortNumber>2</PortNumber></Gpo><Gpo><Mode>Normal</Mode><GpoPulseDurationMsec>0</GpoPulseDurationMsec><PortNumber>3</PortNumber></Gpo><Gpo><Mode>Normal</Mode><GpoPulseDurationMsec>0</GpoPulseDurationMsec><PortNumber>4</PortNumber></Gpo></Gpos><Keepalives><Enabled>false</Enabled><PeriodInMs>0</PeriodInMs><EnableLinkMonitorMode>false</EnableLinkMonitorMode><LinkDownThreshold>0</LinkDownThreshold></Keepalives><HoldReportsOnDisconnect>false</HoldReportsOnDisconnect><TxFrequenciesInMhz /><ReducedPowerFrequenciesInMhz /><SpatialConfig><Mode>Inventory</Mode><Placement><HeightCm>400</HeightCm><FacilityXLocationCm>0</FacilityXLocationCm><FacilityYLocationCm>0</FacilityYLocationCm><OrientationDegrees>0</OrientationDegrees></Placement><Location><ComputeWindowSeconds>10</ComputeWindowSeconds><TagAgeIntervalSeconds>20</TagAgeIntervalSeconds><UpdateIntervalSeconds>5</UpdateIntervalSeconds><UpdateReportEnabled>true</UpdateReportEnabled><EntryReportEnabled>true</EntryReportEnabled><ExitReportEnabled>true</ExitReportEnabled><DiagnosticReportEnabled>false</DiagnosticReportEnabled><MaxTxPower>false</MaxTxPower><TxPowerInDbm>30</TxPowerInDbm><DisabledAntennaList /><LocationAlgorithmControl /></Location><Direction><EnabledSectorIDs /><TagAgeIntervalSeconds>20</TagAgeIntervalSeconds><UpdateIntervalSeconds>5</UpdateIntervalSeconds><UpdateReportEnabled>true</UpdateReportEnabled><EntryReportEnabled>true</EntryReportEnabled><ExitReportEnabled>true</ExitReportEnabled><FieldOfView>Wide</FieldOfView><Mode>HighPerformance</Mode><TagPopulationLimit>0</TagPopulationLimit><DiagnosticReportEnabled>false</DiagnosticReportEnabled><MaxTxPower>false</MaxTxPower><TxPowerInDbm>30</TxPowerInDbm></Direction></SpatialConfig></Settings>\"},\"Version\":\"1.0.0\"}");
        }

        [When(@"I select the ""([^""]+)"" file")]
        public void WhenISelectTheFile(string fileName)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>("Application");
            var workingDirectory = ScenarioContext.Current.Get<string>("WorkingDirectory");
            // The open-file dialog must already be showing. The full path, working directory plus
            // file name, is typed into its path box and then Open is clicked, so the file should
            // first be written by one of the import steps above.
            brasaZaApp.OpenFileDialog.FilePaths.EditableText = Path.Combine(workingDirectory, fileName);
            brasaZaApp.OpenFileDialog.OpenButton.Click();
        }
    }
}
