using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Atlas;
using BrasaZa.Atlas.Interfaces;
using BrasaZa.Atlas.Regulatory.Interfaces;
using BrasaZa.Atlas.Wpf.ViewModels;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using Impinj.Atlas;
using Impinj.Atlas.Device;
using Prism.Events;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.Atlas
{
    /// <summary>
    /// The Atlas reader joined as the Atlas module joins it, against the device stand-in on 127.0.0.1.
    /// </summary>
    public class AtlasTests : IDisposable
    {
        /// <summary>
        /// Written into reader.json as the device's serial number; the tests expect it back as the
        /// reader's UniqueId and use it as the settings key.
        /// </summary>
        private const string Serial = "370-21-0001";
        /// <summary>
        /// One limit shared by Until and every WaitAsync, so no wait in these tests exceeds ten
        /// seconds.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly AtlasDevice _device;
        private readonly IUnityContainer _container;
        private readonly IDataSourceLifeTimeManager _lifeTime;
        private readonly string _hostname;
        /// <summary>
        /// Registered as IDialogs; the preset test ends by asserting that Shown stayed empty, i.e.
        /// no dialog was raised while copying, saving and deleting.
        /// </summary>
        private readonly TestDialogs _dialogs = new TestDialogs();
        private readonly RegionManager _regions;

        /// <summary>
        /// An empty navigation target: navigating the single-active region to it deactivates
        /// whichever configuration view model was active, which the regulatory test relies on to
        /// leave its tab.
        /// </summary>
        private class Elsewhere
        {
        }

        public AtlasTests()
        {
            // The folder must exist before reader.json is written into it.
            Directory.CreateDirectory(_paths.Root);
            var description = Path.Combine(_paths.Root, "reader.json");
            // Two tags: the first is seen on antennas 1 and 2, the second on antenna 3, giving the
            // three distinct (EPC, antenna) pairs that the inventory test waits for.
            File.WriteAllText(description, "{\"serialNumber\":\"" + Serial + "\",\"model\":\"R700\",\"antennaCount\":4,\"gpiCount\":2," +
                "\"tags\":[{\"epc\":\"E2801160600002054C5A1B1F\",\"antennas\":[1,2],\"rssi\":-52.5}," +
                "{\"epc\":\"300833B2DDD9014000000001\",\"antennas\":[3],\"rssi\":-61.25}]}");
            _device = AtlasDevice.Start(description);
            _hostname = "127.0.0.1:" + _device.Port;

            _container = _paths.CreateContainer();
            // As InventoryModule and AtlasModule register their parts.
            _container.RegisterType<IInventoryDataSourceManager, InventoryDataSourceManager>(new ContainerControlledLifetimeManager());
            // Resolving the singleton now creates it before any reader is added; the first test
            // checks that it then lists the added reader.
            _container.Resolve<IInventoryDataSourceManager>();
            _container.Resolve<ISdkRegistry>().RegisterSdkFactory<AtlasDataSourceFactory>();
            _lifeTime = _container.Resolve<IDataSourceLifeTimeManager>();
            // The reader's configuration tabs as its configuration host reaches them, their view models standing for
            // the views under the view names; the dialogs as the UI module registers them.
            _container.RegisterInstance<IDialogs>(_dialogs);
            _regions = new RegionManager(_container);
            // A SingleActiveRegion holds one active view at a time, which is why Open can take
            // ActiveViews.Single().
            _regions.Regions.Add(new SingleActiveRegion { Name = "DataSourceConfigurationRegion" });
            _container.RegisterTypeForNavigation<AtlasInventoryConfigurationViewModel>("AtlasInventoryConfigurationView");
            _container.RegisterTypeForNavigation<AtlasRegulatoryConfigurationViewModel>("AtlasRegulatoryConfigurationView");
            // Registered under its type name, so nameof(Elsewhere) navigates to it.
            _container.RegisterTypeForNavigation<Elsewhere>();
        }

        /// <summary>
        /// Passes the reader as the "DataSource" navigation parameter; the cast fails if the active
        /// view is not of type T.
        /// </summary>
        private T Open<T>(IDataSource reader, string view)
        {
            _regions.RequestNavigate("DataSourceConfigurationRegion", view, new NavigationParameters { { "DataSource", reader } });
            return (T)_regions.Regions["DataSourceConfigurationRegion"].ActiveViews.Single();
        }

        /// <summary>
        /// Polls every 20 ms. The condition is checked before the deadline, so a condition that
        /// turns true at the last poll still passes; once Timeout has elapsed with it still false,
        /// the assertion fails.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            for (var end = DateTime.UtcNow + Timeout; !condition(); await Task.Delay(20))
            {
                Assert.True(DateTime.UtcNow < end, "Timed out.");
            }
        }

        /// <summary>
        /// Several tests have already disposed _device themselves before this runs.
        /// </summary>
        public void Dispose()
        {
            _device.Dispose();
            _paths.Dispose();
        }

        /// <summary>
        /// Every test adds the same host with nickname "Dock" and kind "Atlas"; Single also asserts
        /// that exactly one data source exists afterwards.
        /// </summary>
        private async Task<AtlasDataSource> AddReader()
        {
            await _lifeTime.AddDataSource(_hostname, "Dock", "Atlas");
            return Assert.IsType<AtlasDataSource>(_lifeTime.DataSources.Single());
        }

        [Fact]
        public async Task AddingTheReaderKeysItBySerialAndASilentHostBecomesUnreachable()
        {
            var reader = await AddReader();
            Assert.Equal((Serial, "R700", "Dock", _hostname), (reader.UniqueId, reader.ProductModel, reader.DisplayName, reader.Hostname));
            // The reader's transmit powers span 10 to 30 dBm.
            Assert.Equal((10.0, 30.0), (reader.TxPowersInDbm.First(), reader.TxPowersInDbm.Last()));
            Assert.Same(reader, _container.Resolve<IInventoryDataSourceManager>().DataSources.Single());

            _lifeTime.DeleteDataSource(reader);
            // With the reader deleted and the device stopped, a plain add fails with
            // DataSourceException. An add that passes the stored serial instead yields an
            // unreachable placeholder keyed by that serial.
            _device.Dispose();
            await Assert.ThrowsAsync<DataSourceException>(() => _lifeTime.AddDataSource(_hostname, "Dock", "Atlas"));
            await _lifeTime.AddDataSource(_hostname, "Dock", "Atlas", Serial);
            Assert.Equal(Serial, Assert.IsAssignableFrom<IUnreachableDataSource>(_lifeTime.DataSources.Single()).UniqueId);
        }

        [Fact]
        public async Task AReaderOffAtTheNextStartIsListedAsAPlaceholderThatRetryReconnects()
        {
            await AddReader();
            _device.Dispose();
            // The next start adds each stored reader as the bootstrapper does.
            var restart = _paths.CreateContainer();
            restart.Resolve<ISdkRegistry>().RegisterSdkFactory<AtlasDataSourceFactory>();
            var lifeTime = restart.Resolve<IDataSourceLifeTimeManager>();
            foreach (var s in await restart.Resolve<IDataSourceSettingsManager>().LoadAllSettings())
            {
                await lifeTime.AddDataSource(s.Hostname, s.Nickname, s.DataSourceKind, s.UniqueId, s.UseTLS);
            }
            var placeholder = Assert.IsAssignableFrom<IUnreachableDataSource>(lifeTime.DataSources.Single());

            // Restarted on the old port so that the hostname stored in the settings points at it
            // again; the using disposes it at the end of the test.
            using var device = AtlasDevice.Start(Path.Combine(_paths.Root, "reader.json"), _device.Port);
            await lifeTime.RetryConnectionToUnreachableDataSource(placeholder);
            Assert.Equal(Serial, Assert.IsType<AtlasDataSource>(lifeTime.DataSources.Single()).UniqueId);
        }

        [Fact]
        public async Task InventoryRunReportsTheStreamedTagsAndAReaderThatGoesAwayStopsIt()
        {
            var reader = await AddReader();
            var manager = _container.Resolve<IInventoryDataSourceManager>();
            var aggregator = _container.Resolve<IEventAggregator>();
            var reports = new List<InventoryTagReport>();
            // RunContinuationsAsynchronously keeps the awaiting test code from running inline on
            // the thread that raises the event.
            var allSeen = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var error = new TaskCompletionSource<DataSourceException>(TaskCreationOptions.RunContinuationsAsynchronously);
            var stopped = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            manager.TagReport += (sender, report) =>
            {
                // The lock is shared with the assertions below, because reports can keep arriving
                // while they enumerate the list.
                lock (reports)
                {
                    reports.Add(report);
                    // Completes once all three pairs have been seen: E280… on 1, E280… on 2 and
                    // 3008… on 3.
                    if (reports.Select(r => (r.Epc.ToString(), r.AntennaId)).Distinct().Count() == 3) allSeen.TrySetResult(true);
                }
            };
            // Kept alive: the aggregator holds subscribers weakly, and these closures have no other owner.
            aggregator.GetEvent<DataSourceExceptionEvent>().Subscribe(e => error.TrySetResult(e), ThreadOption.PublisherThread, true, null);
            aggregator.GetEvent<InventoryActionEvent>().Subscribe(a => { if (a == DataSourceAction.Stop) stopped.TrySetResult(true); }, ThreadOption.PublisherThread, true, null);

            await manager.StartAsync();
            await allSeen.Task.WaitAsync(Timeout);
            lock (reports)
            {
                // Distinct and then sorted tuples, so repeated reads of a tag collapse and arrival
                // order does not matter.
                Assert.Equal(new[] { ("300833B2DDD9014000000001", 3, -61.25), ("E2801160600002054C5A1B1F", 1, -52.5), ("E2801160600002054C5A1B1F", 2, -52.5) },
                             reports.Select(r => (r.Epc.ToString(), r.AntennaId, r.PeakRssiInDbm)).Distinct().OrderBy(r => r));
                Assert.All(reports, r => Assert.True(r.DataSource.TryGetTarget(out var source) && source == reader));
                // The channel in MHz, as the reader's other reports give it, at the preset's power.
                Assert.All(reports, r => Assert.Equal((true, 30.0), (r.Channel >= 902.75 && r.Channel <= 927.25, r.TxPowerInDbm)));
            }

            // Stopping the device mid-run must publish a DataSourceException naming the host and
            // then a Stop inventory action.
            _device.Dispose();
            Assert.Contains(_hostname, (await error.Task.WaitAsync(Timeout)).Message);
            await stopped.Task.WaitAsync(Timeout);
        }

        [Fact]
        public async Task SavingAndDeletingAPresetChangesTheReadersPresetList()
        {
            IAtlasInventoryDataSource reader = await AddReader();
            var preset = await reader.GetReaderInventoryPresetAsync(reader.PresetId);
            // Changing only the Id and saving creates a second preset instead of overwriting
            // "default".
            preset.Id = "dock-door";
            await reader.SaveInventoryPresetAsync(preset);
            Assert.Equal(new[] { "default", "dock-door" }, (await reader.GetReaderInventoryPresetListAsync()).Select(p => p.Id));

            await reader.DeleteInventoryPresetAsync("dock-door");
            Assert.Equal(new[] { "default" }, (await reader.GetReaderInventoryPresetListAsync()).Select(p => p.Id));
        }

        [Fact]
        public async Task APresetCopiedOnTheInventoryTabIsSavedAndDeletedOnTheReader()
        {
            IAtlasInventoryDataSource reader = await AddReader();
            var saved = new TaskCompletionSource<ShowcaseType>(TaskCreationOptions.RunContinuationsAsynchronously);
            _container.Resolve<IEventAggregator>().GetEvent<ConfigurationViewCollapseEvent>().Subscribe(s => saved.TrySetResult(s), ThreadOption.PublisherThread, true, null);
            var screen = Open<AtlasInventoryConfigurationViewModel>(reader, "AtlasInventoryConfigurationView");
            // The description loads asynchronously after navigation.
            await Until(() => screen.SelectedPresetDescription != null);
            // As the view loads the preset its list shows.
            screen.LoadProfileCommand.Execute();
            await Until(() => screen.SelectedFilterConfiguration != null && screen.SelectedPreset != null);

            screen.CopyCommand.Execute();
            // Copying "default" proposes the name "default_1".
            Assert.Equal("default_1", screen.NewConfigurationName);
            screen.FinishedCopyingCommand.Execute(true);
            await Until(() => !screen.IsEditing);
            // 2500 cdBm is 25.0 dBm, set on the copy's first antenna.
            screen.SelectedPreset.AntennaConfigs[0].TransmitPowerCdbm = 2500;
            screen.SaveCommand.Execute();
            // A save is taken as finished when the ConfigurationViewCollapseEvent arrives for the
            // Inventory showcase.
            Assert.Equal(ShowcaseType.Inventory, await saved.Task.WaitAsync(Timeout));
            Assert.Equal(2500, (await reader.GetReaderInventoryPresetAsync("default_1")).AntennaConfigs[0].TransmitPowerCdbm);
            var settings = await _container.Resolve<IDataSourceSettingsManager>().LoadSettings(Serial);
            // After saving, both the stored last selected profile and the reader's active preset
            // point at the copy.
            Assert.Equal(("default_1", "default_1"), (settings.ShowcaseSourceSettings["Inventory"].LastSelectedProfile, reader.PresetId));
            // Saved again with GPI 1 starting a run, the tab still on screen: the reader's inventory configuration follows.
            saved = new TaskCompletionSource<ShowcaseType>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The first GPI control, which the reader-side assertion expects to be port 1.
            screen.InventoryDataSourceConfiguration.GpiConfiguration.GpiControls[0].StartIsEnabled = true;
            screen.SaveCommand.Execute();
            await saved.Task.WaitAsync(Timeout);
            Assert.True(reader.InventoryConfiguration.GpiConfiguration.GpiControls.Single(g => g.Port == 1).StartIsEnabled);

            screen.DeleteCommand.Execute();
            // Deletion shows in the screen's list asynchronously; the reader is then left with
            // only "default".
            await Until(() => screen.PresetDescriptionList.All(p => p.Id != "default_1"));
            Assert.Equal(new[] { "default" }, (await reader.GetReaderInventoryPresetListAsync()).Select(p => p.Id));
            Assert.Empty(_dialogs.Shown);
        }

        [Fact]
        public async Task TheRegulatoryTabRunsTheTestWithinTheReadersLimitsUntilItIsLeft()
        {
            var reader = await AddReader();
            var screen = Open<AtlasRegulatoryConfigurationViewModel>(reader, "AtlasRegulatoryConfigurationView");
            // A non-zero port shows the request has been filled from the reader's capabilities.
            await Until(() => screen.RegulatoryRequest.AntennaPort != 0);
            await Task.Delay(100);
            // The first port and channel, the highest power and the lowest FPGA mode.
            var request = screen.RegulatoryRequest;
            // Port 1 and 902750 kHz are the first of their lists, 3000 cdBm (30 dBm) the highest
            // power and 0 the lowest FPGA mode, per the capabilities test.
            Assert.Equal((1, 902750, 3000, 0, RegulatoryTestType.CarrierWave), (request.AntennaPort, request.ChannelFrequencyKHz, request.TransmitPowerCdbm, request.FpgaMode, request.TestType));

            // Reads the device's /status page directly, independently of the data source's
            // IsRunning.
            var status = new System.Net.Http.HttpClient();
            screen.StartRegulatoryTestCommand.Execute();
            await Until(() => ((IAtlasRegulatoryDataSource)reader).IsRunning);
            Assert.Contains("running", await status.GetStringAsync(_device.BaseUrl + "/status"));
            _regions.RequestNavigate("DataSourceConfigurationRegion", nameof(Elsewhere));
            // Until takes a synchronous condition, so the status request is awaited with .Result;
            // leaving the tab must bring the device back to "idle".
            await Until(() => status.GetStringAsync(_device.BaseUrl + "/status").Result.Contains("idle"));
        }

        [Fact]
        public async Task RegulatoryCapabilitiesComeFromTheReadersSchema()
        {
            IAtlasRegulatoryDataSource reader = await AddReader();
            // The capability properties are read only after this call has loaded them.
            await reader.GetRegulatoryCapabilities();
            Assert.True(reader.IsRegulatoryTestSupported);
            Assert.Equal(new[] { 1, 2, 3, 4 }, reader.AntennaPorts);
            // 50 channels from 902750 to 927250 kHz would be 500 kHz apart if evenly spaced: 24500
            // / 49 = 500.
            Assert.Equal((50, 902750, 927250), (reader.ChannelFrequenciesKHz.Count, reader.ChannelFrequenciesKHz.First(), reader.ChannelFrequenciesKHz.Last()));
            // 81 powers from 1000 to 3000 cdBm would be 25 cdBm (0.25 dB) apart if evenly spaced:
            // 2000 / 80 = 25.
            Assert.Equal((81, 1000, 3000), (reader.TransmitPowersCdBm.Count, reader.TransmitPowersCdBm.First(), reader.TransmitPowersCdBm.Last()));
            Assert.Equal((0, 3), (reader.MinFpgaMode, reader.MaxFpgaMode));
            Assert.Equal(new[] { RegulatoryTestType.CarrierWave, RegulatoryTestType.RandomData, RegulatoryTestType.EtsiBurst }, reader.TestTypes);
        }
    }
}
