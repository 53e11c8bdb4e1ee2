/*
 * Opens each Octane configuration tab's view model through a single Prism region and works with it
 * as its view would, against simulated readers. The constructor builds the container on a test
 * settings folder, registers test dialogs whose file path and answer the tests set, and registers
 * each tab under its view name. It also subscribes to data source exceptions and
 * configuration-collapse events, collecting them in lists. Tests act by executing commands, then
 * poll those lists, the screens or the files with Until until the asynchronous save, import or
 * apply has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Infrastructure.Events;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Location.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Wpf;
using BrasaZa.OctaneSdk.Wpf.ViewModels;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Impinj.OctaneSdk;
using MahApps.Metro.Controls.Dialogs;
using Prism.Events;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.Tests.OctaneSdk
{
    /// <summary>
    /// The Octane reader's configuration tabs, reached through the configuration region as a reader's configuration
    /// host navigates to them (here the view models stand for their views), on simulated readers.
    /// </summary>
    public class OctaneSdkWpfTests : IDisposable
    {
        private const string Region = "DataSourceConfigurationRegion";
        private const string Epc = "E2801160600002054C5A1B1F";
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        /// <summary>
        /// Supplies the file path a pick returns and the answer to questions, and records the
        /// questions shown.
        /// </summary>
        private readonly TestDialogs _dialogs = new TestDialogs();
        private readonly IUnityContainer _container;
        private readonly RegionManager _regions;
        /// <summary>
        /// Filled by DataSourceExceptionEvent; the tests read its count to learn that a save,
        /// import or engineering request failed.
        /// </summary>
        private readonly List<DataSourceException> _errors = new List<DataSourceException>();
        /// <summary>
        /// Filled by ConfigurationViewCollapseEvent; a tab's showcase type appearing here marks its
        /// save as finished.
        /// </summary>
        private readonly List<ShowcaseType> _collapsed = new List<ShowcaseType>();

        /// <summary>
        /// Gives navigation somewhere else to go, so leaving a tab can be tested.
        /// </summary>
        private class Elsewhere
        {
        }

        public OctaneSdkWpfTests()
        {
            _container = CreateContainer(_paths);
            // As the UI module registers the dialogs and the Octane module the profile import and export.
            _container.RegisterInstance<IDialogs>(_dialogs);
            _container.RegisterType<IImportExportManager, ImportExportManager>();
            _regions = new RegionManager(_container);
            _regions.Regions.Add(new SingleActiveRegion { Name = Region });
            // Under the view names the configuration view registry gives the tabs.
            _container.RegisterTypeForNavigation<OctaneSdkInventoryConfigurationViewModel>("OctaneSdkInventoryConfigurationView");
            _container.RegisterTypeForNavigation<OctaneSdkLocationConfigurationViewModel>("OctaneSdkLocationConfigurationView");
            _container.RegisterTypeForNavigation<OctaneSdkDirectionConfigurationViewModel>("OctaneSdkDirectionConfigurationView");
            _container.RegisterTypeForNavigation<OctaneSdkRegulatoryConfigurationViewModel>("OctaneSdkRegulatoryConfigurationView");
            // Registered under its type name, which is the name navigated to when the location tab
            // is left.
            _container.RegisterTypeForNavigation<Elsewhere>();
            var events = _container.Resolve<IEventAggregator>();
            // PublisherThread runs the handler on the publishing thread, hence the lock, and
            // keepSubscriberReferenceAlive true holds the lambda strongly so it is not collected.
            events.GetEvent<DataSourceExceptionEvent>().Subscribe(e => { lock (_errors) _errors.Add(e); }, ThreadOption.PublisherThread, true, null);
            events.GetEvent<ConfigurationViewCollapseEvent>().Subscribe(s => { lock (_collapsed) _collapsed.Add(s); }, ThreadOption.PublisherThread, true, null);
        }

        public void Dispose() => _paths.Dispose();

        private async Task<IDataSource> Add(string description)
        {
            var readers = _container.Resolve<IDataSourceLifeTimeManager>();
            var address = Describe(description);
            await readers.AddDataSource(address, "", Kind);
            return readers.DataSources.Single(ds => ds.Hostname == address);
        }

        /// <summary>
        /// The tab of the reader, once it has loaded the reader's profiles: the copy name it proposes last, then it
        /// resets its change flags.
        /// </summary>
        private async Task<T> Open<T>(IDataSource reader, string view) where T : class
        {
            // The reader goes as the "DataSource" navigation parameter; the region holds one
            // active view, which is the tab.
            _regions.RequestNavigate(Region, view, new NavigationParameters { { "DataSource", reader } });
            var screen = (T)_regions.Regions[Region].ActiveViews.Single();
            if (screen is OctaneSdkInventoryConfigurationViewModel inventory) await Until(() => inventory.NewConfigurationName != null);
            if (screen is OctaneSdkLocationConfigurationViewModel location) await Until(() => location.NewConfigurationName != null);
            if (screen is OctaneSdkDirectionConfigurationViewModel direction) await Until(() => direction.NewConfigurationName != null);
            // Leaves time for the change flags to be reset after the copy name appears, so a
            // test's first edit is not cleared by it; the regulatory tab gets only this delay.
            await Task.Delay(100);
            return screen;
        }

        /// <summary>
        /// Polls every 20 ms and fails the test once Timeout, 10 s, has passed; a condition already
        /// true returns at once.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow + Timeout;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Timed out.");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// The validation messages of one property as strings, empty when it is valid.
        /// </summary>
        private static string[] Errors(ValidatableBindableBase screen, string property) => screen.GetErrors(property).Cast<string>().ToArray();

        [Fact]
        public async Task AChangedInventoryProfileIsSavedAsACustomProfileAndTheReaderRunsWithIt()
        {
            var manager = _container.Resolve<IInventoryDataSourceManager>();
            var reader = await Add("{\"model\":\"SpeedwayR420\",\"tags\":[{\"epc\":\"" + Epc + "\",\"antennas\":[1]},{\"epc\":\"300833B2DDD9014000000001\",\"antennas\":[3]}]}");
            var screen = await Open<OctaneSdkInventoryConfigurationViewModel>(reader, "OctaneSdkInventoryConfigurationView");
            Assert.Equal("Default", screen.SelectedConfiguration.Name);

            // The user edits the antenna list (the view reports each edit), copies the profile under a new name and saves.
            screen.AntennaListString = "1, 2";
            screen.SettingPropertyChangedCommand.Execute();
            screen.CopyCommand.Execute();
            screen.NewConfigurationName = "Dock door";
            screen.FinishCopyingCommand.Execute(true);
            screen.SaveCommand.Execute();
            await Until(() => _collapsed.Contains(ShowcaseType.InventoryConfiguration));

            // The copy is saved to a file named after it, under the reader's unique id and the
            // Inventory feature.
            Assert.True(File.Exists(Path.Combine(_paths.DataSourceSettingsLocation, reader.UniqueId, "Inventory", "4", "Dock door.profile")));
            var settings = await _container.Resolve<IDataSourceSettingsManager>().LoadSettings(reader.UniqueId);
            // The copy is both remembered as the last selected profile and applied to the reader.
            Assert.Equal(("Dock door", "Dock door"), (settings.ShowcaseSourceSettings["Inventory"].LastSelectedProfile, ((IInventoryDataSource<Settings>)reader).Configuration.Name));
            // The reader runs with the profile: the tag only antenna 3 sees is not read.
            var reports = new List<(string, int)>();
            manager.TagReport += (sender, r) => { lock (reports) reports.Add((r.Epc.ToString(), r.AntennaId)); };
            await manager.StartAsync();
            await Until(() => { lock (reports) return reports.Count >= 2; });
            await manager.StopAsync();
            lock (reports) Assert.Equal((Epc, 1), reports.Distinct().Single());
        }

        [Fact]
        public async Task ASavedProfileTheReaderRefusesIsReportedAndNotKept()
        {
            var reader = (IInventoryDataSource<Settings>)await Add("{\"model\":\"SpeedwayR420\"}");
            var screen = await Open<OctaneSdkInventoryConfigurationViewModel>(reader, "OctaneSdkInventoryConfigurationView");
            screen.CopyCommand.Execute();
            screen.NewConfigurationName = "Dock door";
            screen.FinishCopyingCommand.Execute(true);

            // With the reader gone, applying the saved copy fails.
            Remove(reader.Hostname);
            screen.SaveCommand.Execute();
            await Until(() => _errors.Count == 1);
            // The failure is published once, and the reader keeps its Default profile.
            Assert.Equal(("The configuration could not be applied to the reader.", "Default"), (_errors[0].Message, reader.Configuration.Name));
            // A profile the reader refused is not written to disk.
            Assert.False(File.Exists(Path.Combine(_paths.DataSourceSettingsLocation, reader.UniqueId, "Inventory", "4", "Dock door.profile")));
        }

        [Fact]
        public async Task ABadTagFilterIsRefusedWithItsMessageWhileTheModeUsesIt()
        {
            var screen = await Open<OctaneSdkInventoryConfigurationViewModel>(await Add("{\"model\":\"SpeedwayR420\"}"), "OctaneSdkInventoryConfigurationView");
            screen.TagFilter1Mask = "XYZ";
            // The mask is validated only while the filter mode uses filter 1.
            Assert.Empty(Errors(screen, nameof(screen.TagFilter1Mask)));

            screen.TagFilterMode = TagFilterMode.OnlyFilter1;
            Assert.Equal(new[] { "The filter must be hexadecimal." }, Errors(screen, nameof(screen.TagFilter1Mask)));
            // A mask error also disables Save.
            Assert.False(screen.SaveCommand.CanExecute());
            screen.TagFilter1Mask = "";
            Assert.Equal(new[] { "A filter must be specified." }, Errors(screen, nameof(screen.TagFilter1Mask)));
            // A mask sets its length, 4 bits a digit; a longer length or masked bits past the bank's addresses are refused.
            screen.TagFilter1Mask = "E280";
            // Four hex digits give 16 bits, and no error remains anywhere.
            Assert.Equal((16, false), (screen.TagFilter1BitCount, screen.HasErrors));
            screen.TagFilter1BitCount = 17;
            Assert.Equal(new[] { "The filter length must be between 1 and the number of bits in the filter." }, Errors(screen, nameof(screen.TagFilter1BitCount)));
            screen.TagFilter1BitCount = 16;
            screen.TagFilter1BitPointer = 65521;
            // The offset plus the bit count must stay within 65536: 65521 + 16 = 65537 is refused,
            // while 65520 + 16 = 65536 is accepted below.
            Assert.Equal(new[] { "The filter offset is out of range." }, Errors(screen, nameof(screen.TagFilter1BitPointer)));
            screen.TagFilter1BitPointer = 65520;
            // Save is enabled only after the edit is reported as a change.
            screen.SettingPropertyChangedCommand.Execute();
            Assert.True(screen.SaveCommand.CanExecute());

            screen.TagFilterMode = TagFilterMode.Filter1AndFilter2;
            Assert.Equal(new[] { "A filter must be specified." }, Errors(screen, nameof(screen.TagFilter2Mask)));
            // Switching mode validates filter 2, and the filter 1 offset error from before is
            // gone.
            Assert.Empty(Errors(screen, nameof(screen.TagFilter1BitPointer)));
        }

        [Fact]
        public async Task AnExportedProfileIsImportedOverTheSameNamedOneAndAppliedWhenTheUserAgrees()
        {
            var reader = (IInventoryDataSource<Settings>)await Add("{\"model\":\"SpeedwayR420\"}");
            var screen = await Open<OctaneSdkInventoryConfigurationViewModel>(reader, "OctaneSdkInventoryConfigurationView");
            var original = screen.SelectedConfiguration;
            // Cancelling the file pick imports nothing.
            screen.ImportCommand.Execute();
            Assert.Same(original, screen.SelectedConfiguration);

            _dialogs.FilePath = Path.Combine(_paths.Root, "Default.profile");
            screen.ExportCommand.Execute();
            // The export is JSON wrapping the profile's XML configuration string.
            Assert.StartsWith("{\"Name\":\"Default\",\"Content\":{\"ConfigurationString\":\"<?xml", File.ReadAllText(_dialogs.FilePath));
            screen.ImportCommand.Execute();
            // The import replaces the listed Default with a new object; waiting for the original
            // to leave the list waits for the import.
            await Until(() => !screen.ConfigurationList.Contains(original));

            // A profile with a name already in use asks to overwrite it, and this is the only
            // dialog shown.
            Assert.Equal("Overwrite Default", _dialogs.Shown.Single());
            Assert.Equal(("Default", true), (reader.Configuration.Name, reader.Configuration.IsModifiable));
            // The imported profile is both selected and applied to the reader, and it can be
            // modified.
            Assert.Same(screen.SelectedConfiguration, reader.Configuration);
        }

        [Fact]
        public async Task AnImportTheReaderRefusesLeavesTheListedProfileSelected()
        {
            var reader = await Add("{\"model\":\"SpeedwayR420\"}");
            var screen = await Open<OctaneSdkInventoryConfigurationViewModel>(reader, "OctaneSdkInventoryConfigurationView");
            var original = screen.SelectedConfiguration;
            _dialogs.FilePath = Path.Combine(_paths.Root, "Default.profile");
            screen.ExportCommand.Execute();

            // Exported first, so the import has a file; then the reader is removed so applying the
            // import fails.
            Remove(reader.Hostname);
            screen.ImportCommand.Execute();
            await Until(() => _errors.Count == 1);
            // After the failure, the profile that was listed before stays selected.
            Assert.Same(original, screen.SelectedConfiguration);
        }

        [Fact]
        public async Task AntennasPickedBySectorAndRingReplaceTheInventoryAntennaList()
        {
            var screen = await Open<OctaneSdkInventoryConfigurationViewModel>(await Add("{\"model\":\"XSpan\"}"), "OctaneSdkInventoryConfigurationView");
            // As the view shows the request: the picker's view model gets it, and closing the picker runs the callback.
            OctaneSdkAntennaPickerViewModel picker = null;
            screen.SelectAntennasRequest.Raised += (sender, e) =>
            {
                // A new picker per request, wired to the request's context and callback as the
                // view would wire it.
                picker = _container.Resolve<OctaneSdkAntennaPickerViewModel>();
                (picker.Notification, picker.FinishInteraction) = (e.Context, e.Callback);
            };
            screen.SelectAntennasCommand.Execute();
            picker.AllEnableCommand.Execute();
            picker.SectorEnableCommand.Execute(3);
            picker.RingEnableCommand.Execute(1);
            picker.OkCommand.Execute();

            // The xSpan's centre ring (ports 1 to 5) and its sector 3 (port 7).
            Assert.Equal("1, 2, 3, 4, 5, 7", screen.AntennaListString);
            screen.SelectAntennasCommand.Execute();
            picker.SectorEnableCommand.Execute(1);
            // Cancel discards the sector picked in the picker, and the list is left as it was.
            picker.CancelCommand.Execute();
            Assert.Equal("1, 2, 3, 4, 5, 7", screen.AntennaListString);
        }

        [Fact]
        public async Task DirectionSectorsKeepTheirNeighboursOffNeedTwoOnAndAreSavedToTheReader()
        {
            var reader = (IOctaneDirectionDataSource)await Add("{\"model\":\"XSpan\"}");
            var screen = await Open<OctaneSdkDirectionConfigurationViewModel>(reader, "OctaneSdkDirectionConfigurationView");
            // As a sector's toggle button does: it flips the sector, then the view model turns its neighbours off.
            void Click(int sector)
            {
                var button = screen.SectorList.Single(s => s.Sector == sector);
                button.Enabled = !button.Enabled;
                screen.EnableSectorCommand.Execute(button);
            }
            Click(2);
            Click(4);
            Click(6);
            // After these clicks only sector 8 remains enabled.
            Assert.Equal(new[] { 8 }, screen.SectorList.Where(s => s.Enabled).Select(s => s.Sector));
            Assert.Equal(new[] { "At least two sectors must be enabled." }, Errors(screen, nameof(screen.SectorList)));
            // A single enabled sector is an error and blocks Save.
            Assert.False(screen.SaveCommand.CanExecute());

            Click(2);
            screen.SaveCommand.Execute();
            await Until(() => _collapsed.Contains(ShowcaseType.Direction));
            // Sectors 2 and 8 reach the reader's direction settings after the save finishes.
            Assert.Equal(new ushort[] { 2, 8 }, reader.Configuration.Content.SpatialConfig.Direction.EnabledSectorIDs);
            // The sector names follow the enabled sectors, and the unused sides stay empty.
            Assert.Equal(("2", "8", "", ""), (reader.SectorNames.Left, reader.SectorNames.Top, reader.SectorNames.Right, reader.SectorNames.Bottom));
        }

        [Fact]
        public async Task ADirectionProfileIsNotCopiedUnderANameInUseAndItsCopyCanBeSaved()
        {
            var screen = await Open<OctaneSdkDirectionConfigurationViewModel>(await Add("{\"model\":\"XArray\"}"), "OctaneSdkDirectionConfigurationView");
            screen.CopyCommand.Execute();
            screen.NewConfigurationName = screen.SelectedConfiguration.Name;
            // Copying under the name of the selected profile is not allowed.
            Assert.False(screen.FinishCopyingCommand.CanExecute(true));

            screen.NewConfigurationName = "Dock door";
            screen.FinishCopyingCommand.Execute(true);
            // The copy is edited as the view does it: the filter mode is picked and the change reported.
            screen.TagFilterMode = TagFilterMode.None;
            screen.SettingPropertyChangedCommand.Execute();
            Assert.True(screen.SaveCommand.CanExecute());
        }

        [Fact]
        public async Task ADirectionProfileSavedAsCustomOnAnXArrayIsTheOneItLoadsAfterARestart()
        {
            var reader = (IOctaneDirectionDataSource)await Add("{\"model\":\"XArray\"}");
            var screen = await Open<OctaneSdkDirectionConfigurationViewModel>(reader, "OctaneSdkDirectionConfigurationView");
            screen.CopyCommand.Execute();
            screen.NewConfigurationName = "Dock door";
            screen.FinishCopyingCommand.Execute(true);
            screen.SelectedConfiguration.Content.SpatialConfig.Direction.TagAgeIntervalSeconds = 7;
            screen.SettingPropertyChangedCommand.Execute();
            screen.SaveCommand.Execute();
            await Until(() => _collapsed.Contains(ShowcaseType.Direction));
            // Published as on application shutdown, before a second container on the same settings
            // folder starts.
            _container.Resolve<IEventAggregator>().GetEvent<ApplicationShutdownEvent>().Publish();

            // The next start connects the saved reader as the bootstrapper does.
            var readers = CreateContainer(_paths).Resolve<IDataSourceLifeTimeManager>();
            // Reconnects by hostname and unique id, so the reader finds its saved settings.
            await readers.AddDataSource(reader.Hostname, "", Kind, reader.UniqueId);
            var restarted = (IOctaneDirectionDataSource)readers.DataSources.Single();
            // The restarted reader loads the saved copy with its changed tag age.
            Assert.Equal(("Dock door", 7), (restarted.Configuration.Name, (int)restarted.Configuration.Content.SpatialConfig.Direction.TagAgeIntervalSeconds));
        }

        [Fact]
        public async Task LeavingTheLocationTabWithChangesAsksToSaveThem()
        {
            var reader = (ILocationDataSource<Settings>)await Add("{\"model\":\"XArray\"}");
            var screen = await Open<OctaneSdkLocationConfigurationViewModel>(reader, "OctaneSdkLocationConfigurationView");
            screen.DisabledAntennaListString = "5";
            screen.SettingPropertyChangedCommand.Execute();

            // The test dialogs answer no to the save question.
            _dialogs.Answer = MessageDialogResult.Negative;
            _regions.RequestNavigate(Region, nameof(Elsewhere));
            // Navigation away still happens after the answer.
            await Until(() => _regions.Regions[Region].ActiveViews.Single() is Elsewhere);
            Assert.Equal("Save Changes", _dialogs.Shown.Single());
            // The unsaved change is not applied to the reader.
            Assert.Empty(reader.Configuration.Content.SpatialConfig.Location.DisabledAntennaList);
        }

        [Fact]
        public async Task TheRegulatoryTabStaysLockedWhenTheReaderRefusesTheEngineeringCode()
        {
            var screen = await Open<OctaneSdkRegulatoryConfigurationViewModel>(await Add("{\"model\":\"XArray\"}"), "OctaneSdkRegulatoryConfigurationView");
            // The command stays disabled until a username, password and engineering code are all
            // entered.
            Assert.False(screen.EnableEngineeringModeCommand.CanExecute());
            (screen.EngineeringCredentials.Username, screen.EngineeringCredentials.Password) = ("root", "secret");
            screen.EngineeringCredentials.EngineeringCode = "0000";
            Assert.True(screen.EnableEngineeringModeCommand.CanExecute());

            screen.EnableEngineeringModeCommand.Execute();
            await Until(() => _errors.Count == 1);
            // The reader's refusal is published with its own status as the inner message, and
            // engineering mode stays off.
            Assert.Equal(("Engineering mode could not be enabled.", "Status='1,Error: engineering code refused'", false),
                         (_errors[0].Message, _errors[0].InnerException.Message, screen.EngineeringModeEnabled));
        }
    }
}
