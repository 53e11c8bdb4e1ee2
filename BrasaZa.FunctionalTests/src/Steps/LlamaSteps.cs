/*
 * SpecFlow step bindings that drive the desktop app's add-data-source dialog through White UI
 * automation and prepare lab hardware (checked-out readers and the tag emulators on their attached
 * boards) for scenarios. Steps share state through ScenarioContext: the app under "Application",
 * the fixture pool under "FixturePool", the checked-out reader under "CurrentFixture" and a list
 * of added readers under "AddedDataSources". The check-out step must run first, because every step
 * that reads "CurrentFixture" depends on it. The add steps append to the existing
 * "AddedDataSources" list, which the different-reader tag step then searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Impinj.LabManager;
using Impinj.OctaneSdk;
using BrasaZa.FunctionalTests.Support;
using NUnit.Framework;
using TagEmulator.Connection.Types;
using TechTalk.SpecFlow;
using TestStack.White.UIItems;
using TestStack.White.UIItems.Finders;
using TestStack.White.UIItems.WPFUIItems;
using TestStack.White.Utility;

namespace BrasaZa.FunctionalTests.Steps
{
  [Binding]
  public sealed class LlamaSteps : TechTalk.SpecFlow.Steps
  {
    [Given("I add a reader with the hostname of the checked out machine")]
    [When("I add a reader with the hostname of the checked out machine")]
    public void WhenIAddAReaderWithTheHostnameOfTheCheckedOutMachine()
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

      app.Main.AddDataSourceButton.Click();
      app.Main.HostnameTextBox.Text = fixture.Reader.Hostname;
      app.Main.AddDataSourceOkButton.Click();

      // Polls the data-source menu's display-name labels until one matches the reader's hostname
      // or the default retry span runs out.
      Retry.For(() => app.Main.DataSourcesMenu.Items
          .Select(i => i.Get<WPFLabel>(SearchCriteria.ByAutomationId("DataSourceDisplayName")).Text)
          .Contains(fixture.Reader.Hostname),
        Constants.RetryDefaultTimeSpan);

      // Records the fixture so later steps can find readers other than the current one.
      ScenarioContext.Current.Get<List<ILlamaFixture>>("AddedDataSources").Add(fixture);
    }

    [When("I add a reader with the hostname of the checked out machine and use TLS protocol checked")]
    public void WhenIAddAReaderWithTheHostnameOfTheCheckedOutMachineAndUseTLSProtocolChecked()
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

      app.Main.AddDataSourceButton.Click();
      app.Main.HostnameTextBox.Text = fixture.Reader.Hostname;
      // The TLS checkbox sits inside the advanced options, so the expander is clicked before the
      // toggle.
      app.Main.AdvancedOptionsExpander.Click();
      app.Main.ToggleUseTlsCheckbox.Click();
      app.Main.AddDataSourceOkButton.Click();

      Retry.For(() => app.Main.DataSourcesMenu.Items
        .Select(i => i.Get<WPFLabel>(SearchCriteria.ByAutomationId("DataSourceDisplayName")).Text)
        .Contains(fixture.Reader.Hostname),
        Constants.RetryDefaultTimeSpan);

      ScenarioContext.Current.Get<List<ILlamaFixture>>("AddedDataSources").Add(fixture);
    }

    [Given("there is no emulated tag for the checked out machine")]
    public async Task GivenThereIsNoEmulatedTagForTheCheckedOutMachine()
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");

      // Connecting as Alien_9662 and disconnecting without writing an EPC is what this step relies
      // on to leave no emulated tag for the reader.
      await fixture.Beaglebone.TagEmulator.ConnectAsync(TagTypes.Alien_9662);
      await fixture.Beaglebone.TagEmulator.DisconnectAsync();
    }

    /// <summary>
    /// Takes the hostname and the data-source kind from the step text rather than from a fixture,
    /// so any name can be tried.
    /// </summary>
    [When("I try to add a non-existent \"([^\"]+)\" reader with the hostname of \"([^\"]+)\"")]
    public void WhenITryToAddANonExistentReaderWithTheHostnameOf(string dataSourceKind, string hostname)
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

      app.Main.AddDataSourceButton.Click();
      app.Main.HostnameTextBox.Text = hostname;
      app.Main.DataSourceKindComboBox.Select(dataSourceKind);
      app.Main.AddDataSourceOkButton.Click();
    }

    [When("I add try to add the same reader")]
    public void WhenIAddTryToAddTheSameReader()
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

      // The dialog is filled but not confirmed, so it stays open for whatever the next step
      // checks.
      app.Main.AddDataSourceButton.Click();
      app.Main.HostnameTextBox.Text = fixture.Reader.Hostname;
    }

    [When("I add a reader with the hostname of the checked out machine and a nickname of \"([^\"]+)\"")]
    public void WhenIAddAReaderWithTheHostnameOfTheCheckedOutMachineAndANicknameOf(string nickname)
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

      app.Main.AddDataSourceButton.Click();
      app.Main.HostnameTextBox.Text = fixture.Reader.Hostname;
      app.Main.NicknameTextBox.Text = nickname;
      app.Main.AddDataSourceOkButton.Click();
    }

    /// <summary>
    /// The region, devices and power groups are optional, and the defaulted parameters cover them
    /// when they do not match; the reader family only decides whether Atlas is enabled.
    /// </summary>
    [Given(
      "I check out an? \"(atlas|speedway|indy|yukon)\" \"([^\"]+)\"(?: with region \"([^\"]+)\")?(?: with devices \"([^\"]+)\")?(?: with power \"(poe|outlet)\")? reader from the CI lab")]
    [When(
      "I check out an? \"(atlas|speedway|indy|yukon)\" \"([^\"]+)\"(?: with region \"([^\"]+)\")?(?: with devices \"([^\"]+)\")?(?: with power \"(poe|outlet)\")? reader from the CI lab")]
    public async Task GivenICheckOutAReaderFromTheCILab(string readerFamily, string readerType, string region = "",
      string devices = "", string power = "")
    {
      var atlasEnabled = readerFamily == "atlas";
      var pool = ScenarioContext.Current.Get<LlamaFixturePool>("FixturePool");
      // Splits the comma list and drops empty parts, so "" gives an empty list and "antennahub,x"
      // gives two entries, which turns AntennaHubEnabled on.
      var listOfDevices = devices.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList();
      var retryTimespand = TimeSpan.FromMinutes(15);
      var config = new LlamaFixtureConfig
      {
        Model = readerType,
        Region = region,
        PowerSource = power,
        AtlasEnabled = atlasEnabled,
        NetworkType = "ipv4",
        ConnectedDevices = listOfDevices,
        AntennaHubEnabled = listOfDevices.Contains("antennahub")
      };
      // Firmware defaults to the .upg image; R700 takes the .upgx image instead and R680 a
      // different .upg, all found two levels above the test directory.
      var firmwarePath = TestContext.CurrentContext.TestDirectory + @"\..\..\firmware\octane-7.3.0.240.upg";
      
      if (readerType == "R700")
      {
        firmwarePath = TestContext.CurrentContext.TestDirectory + @"\..\..\firmware\r700_octane-7.3.0.240.upgx";
      }
      else if (readerType == "R680")
      {
        firmwarePath = TestContext.CurrentContext.TestDirectory + @"\..\..\firmware\octane-6.4.1.240.upg";
      }

      // Asks the pool for a matching fixture with that firmware, retrying for up to fifteen
      // minutes.
      var fixture = await pool.GetFixture(config)
        .WithFirmwarePath(firmwarePath)
        .RetryFor(retryTimespand)
        .SendRequestAsync()
        .ConfigureAwait(false);

      await TestContext.Out.WriteLineAsync("Using reader " + fixture.Reader.Hostname)
        .ConfigureAwait(false);

      // Connects with a 30000 ConnectTimeout, applies default settings and disconnects, so each
      // scenario starts from default reader settings.
      var rshell = new ImpinjReader {ConnectTimeout = 30000};
      rshell.Connect(fixture.Reader.Hostname);
      rshell.ApplyDefaultSettings();
      rshell.Disconnect();

      // Stored only after the reset, so later steps never see a reader that still has old
      // settings.
      ScenarioContext.Current.Set(fixture, "CurrentFixture");
    }
    
    [Given("a tag with EPC \"(.*)\" exists for the checked out reader")]
    public async Task GivenATagWithEPCExistsForTheCheckedOutReader(string epc)
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
      // The Higgs 3 tag type is used here because the step writes the given EPC to it.
      await fixture.Beaglebone.TagEmulator.ConnectAsync(TagTypes.Alien_Higgs_3);
      await fixture.Beaglebone.TagEmulator.WriteEpcAsync(epc);
      await fixture.Beaglebone.TagEmulator.DisconnectAsync();
    }

    [When("a tag with EPC \"(.*)\" exists for a different checked out reader")]
    public async Task WhenATagWithEPCExistsForADifferentCheckedOutReader(string epc)
    {
      var fixture = ScenarioContext.Current.Get<ILlamaFixture>("CurrentFixture");
      var addedDataSources = ScenarioContext.Current.Get<List<ILlamaFixture>>("AddedDataSources");
      
      // Picks the first added fixture that is not the current one by reference; First throws if
      // every added fixture is the current one.
      var differentFixture = addedDataSources.First(other => other != fixture);

      var currentHostname = fixture.Reader.Hostname;
      var otherHostname = differentFixture.Reader.Hostname;
      
      Console.WriteLine("Current: " + currentHostname);
      Console.WriteLine("Different: " + otherHostname);
      
      // Clears the current reader's tag the same way as the no-tag step, so only the other reader
      // can report the EPC.
      await fixture.Beaglebone.TagEmulator.ConnectAsync(TagTypes.Alien_9662);
      await fixture.Beaglebone.TagEmulator.DisconnectAsync();

      await differentFixture.Beaglebone.TagEmulator.ConnectAsync(TagTypes.Alien_Higgs_3);
      await differentFixture.Beaglebone.TagEmulator.WriteEpcAsync(epc);
      await differentFixture.Beaglebone.TagEmulator.DisconnectAsync();
    }

    [When("I navigate to the add data source menu")]
    public void WhenINavigateToTheAddDataSourceMenu()
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      
      app.Main.AddDataSourceButton.Click();
    }

    [When("I leave the add data source menu")]
    public void WhenILeaveTheAddDataSourceMenu()
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");

      app.Main.AddDataSourceCancelButton.Click();
    }
		
    [Then("I see the keyboard focus on HostnameTextBox")]
    public void ThenISeeTheFocusOnHostnameTextBox()
    {
      var app = ScenarioContext.Current.Get<BrasaZaApp>("Application");
      
      // Fails the step unless the hostname box holds keyboard focus at this moment.
      Assert.True(app.Main.HostnameTextBox.IsFocussed);
    }
  }
}
