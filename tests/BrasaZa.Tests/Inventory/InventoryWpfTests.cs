/*
 * Drives the inventory screen the way the host would, against simulated and Atlas readers. The
 * constructor builds the container, event aggregator, regions and navigation targets. The helpers
 * add readers, save the run scenario and logging settings before the screen is resolved, and press
 * Start and Stop through the showcase events. The tests cover a continuous run that lists and logs
 * the tags and then offers a row to tag memory, two reader kinds in one run, starts denied or
 * warned by GPI auto start, a margin-test power step on temporary configurations, RSSI averaging
 * and the plot ignoring early updates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.Atlas;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Inventory.Wpf;
using BrasaZa.Inventory.Wpf.Events;
using BrasaZa.Inventory.Wpf.Models;
using BrasaZa.Inventory.Wpf.RunScenarios;
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;
using BrasaZa.Inventory.Wpf.ViewModels;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Interfaces;
using BrasaZa.TagLogging;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.Tests.Configuration;
using Impinj.Atlas.Device;
using Prism.Events;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.Tests.Inventory
{
    public class InventoryWpfTests : IDisposable
    {
        private const string Epc = "E2801160600002054C5A1B1F";
        private const string Other = "300833B2DDD9014000000001";
        /// <summary>
        /// Two described tags: the first has a TID and is seen on antenna 1, the second has no TID
        /// and is seen on antenna 2.
        /// </summary>
        private const string Tags = "\"tags\":[{\"epc\":\"" + Epc + "\",\"tid\":\"E2801160200074CF\",\"antennas\":[1]},{\"epc\":\"" + Other + "\",\"antennas\":[2]}]";
        /// <summary>
        /// Every wait for a run, a region or an event ends after this time.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _events;
        private readonly RegionManager _regions;

        /// <summary>
        /// The inventory screen with its tag reports handled where they arrive: the program queues
        /// them to the interface thread, and no dispatcher can be built here.
        /// </summary>
        private class InventoryScreen : InventoryViewModel
        {
            public InventoryScreen(IInventoryDataSourceManager dataSourceManager, IEventAggregator eventAggregator, IRegionManager regionManager,
                ISettingsManager settingsManager, ISessionStopwatch sessionStopwatch, ITagLogManager tagLogManager,
                IDataSourceRunScenarioConfigurator dataSourceRunScenarioConfigurator)
                : base(dataSourceManager, eventAggregator, regionManager, null, settingsManager, sessionStopwatch, tagLogManager, dataSourceRunScenarioConfigurator)
            {
                // With this flag off, reports are handled on the reader's thread instead of being
                // queued to a dispatcher.
                _invokeOnUIThread = false;
            }
        }

        /// <summary>The host's stopwatch ticks on a WPF dispatcher timer; this one stands still.</summary>
        private class Stopwatch : ISessionStopwatch
        {
            public void Start()
            {
            }

            public void Stop()
            {
            }

            /// <summary>
            /// Elapsed time is fixed at one second, and TimeElapsed is never raised.
            /// </summary>
            public TimeSpan ElapsedTime => TimeSpan.FromSeconds(1);
            public event EventHandler<TimeElapsedEventArgs> TimeElapsed;

            public void Reset()
            {
            }
        }

        public InventoryWpfTests()
        {
            // The event aggregator posts its interface-thread handlers to the context it is built on.
            var context = SynchronizationContext.Current;
            // A plain context is installed only while the container is built, so the aggregator
            // captures it, and the caller's context is restored right after.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            _container = CreateContainer(_paths);
            SynchronizationContext.SetSynchronizationContext(context);
            _events = _container.Resolve<IEventAggregator>();
            // As TagLoggingModule and InventoryModule register their parts, and ShowcasesModule the stopwatch.
            _regions = new RegionManager(_container);
            _container.RegisterType<ITagLogManager, TagLogManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IDataSourceRunScenarioConfigurator, DataSourceRunScenarioConfigurator>()
                .RegisterInstance<ISessionStopwatch>(new Stopwatch())
                .RegisterInstance<IRegionManager>(_regions)
                .RegisterTypeForNavigation<UniqueTagPlotViewModel>("UniqueTagPlotView")
                .RegisterTypeForNavigation<InventoryListViewModel>("InventoryListView");
            // The inventory view's regions.
            _regions.Regions.Add(new SingleActiveRegion { Name = "UniqueTagPlotRegion" });
            _regions.Regions.Add(new SingleActiveRegion { Name = "InventoryDataContentRegion" });
            // InventoryModule resolves the manager at start, so it sees every reader added later.
            _container.Resolve<IInventoryDataSourceManager>();
        }

        public void Dispose() => _paths.Dispose();

        private async Task<IInventoryDataSource> Add(string description)
        {
            var address = Describe(description);
            var readers = _container.Resolve<IDataSourceLifeTimeManager>();
            await readers.AddDataSource(address, "", Kind);
            // Several readers can be added, so the new one is found by the hostname that Describe
            // gave it.
            return (IInventoryDataSource)readers.DataSources.Single(ds => ds.Hostname == address);
        }

        /// <summary>The inventory screen as the host shows it, with the given run scenario in its settings.</summary>
        private async Task<InventoryScreen> Screen(InventoryRunScenario scenario)
        {
            var settingsManager = _container.Resolve<ISettingsManager>();
            // The scenario is saved before the screen is resolved and navigated to, because the
            // screen reads its settings from storage.
            var settings = await settingsManager.LoadSettings<InventorySettings>("Inventory");
            settings.RunScenarioType = scenario;
            await settingsManager.SaveSettings("Inventory", settings);
            var screen = _container.Resolve<InventoryScreen>();
            screen.OnNavigatedTo(new NavigationContext(null, new Uri("InventoryView", UriKind.Relative)));
            // The content view appears after navigation, so the test spins until the region has an
            // active view; SpinUntil returns false on timeout and fails the assertion.
            Assert.True(SpinWait.SpinUntil(() => _regions.Regions["InventoryDataContentRegion"].ActiveViews.Any(), Timeout));
            return screen;
        }

        /// <summary>Session logging on, as the tag logging settings page saves it; returns the session CSV's folder.</summary>
        private async Task<string> LogTags()
        {
            var settingsManager = _container.Resolve<ISettingsManager>();
            var logging = await settingsManager.LoadSettings<TagLoggingConfiguration>("TagLogging");
            (logging.EnableTagLogging, logging.SavePath, logging.Prefix) = (true, Path.Combine(_paths.Root, "TagLogs"), "dock");
            await settingsManager.SaveSettings("TagLogging", logging);
            return logging.SavePath;
        }

        private Task Published<TEvent>() where TEvent : PubSubEvent, new()
        {
            var published = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The subscription is made before the triggering publish so the event cannot be
            // missed; the true argument keeps the lambda strongly referenced. The returned task
            // throws TimeoutException after the timeout.
            _events.GetEvent<TEvent>().Subscribe(() => published.TrySetResult(true), true);
            return published.Task.WaitAsync(Timeout);
        }

        /// <summary>As the interface thread runs them in the program: one continuation at a time.</summary>
        private sealed class OneAtATime : SynchronizationContext
        {
            /// <summary>
            /// Each posted callback runs on the thread pool under a lock on this context, so
            /// callbacks never overlap, though their order is not fixed.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Task.Run(() => { lock (this) d(state); });
        }

        /// <summary>The Stop button: the screen's stop handlers then finish one after the other, as on the interface thread.</summary>
        private async Task StopRun()
        {
            var stopped = Published<ShowcaseStopFinishedEvent>();
            var context = SynchronizationContext.Current;
            // The context is swapped only for the Publish call, so the stop handlers'
            // continuations are posted to OneAtATime and the test's own await is not.
            SynchronizationContext.SetSynchronizationContext(new OneAtATime());
            _events.GetEvent<ShowcaseStopRequestedEvent>().Publish();
            SynchronizationContext.SetSynchronizationContext(context);
            await stopped;
        }

        [Fact]
        public async Task AContinuousRunStartedFromTheHostListsTheDescribedTagsWritesTheSessionLogAndOffersATagToTagMemory()
        {
            var logs = await LogTags();
            var reader = await Add("{\"model\":\"SpeedwayR420\"," + Tags + "}");
            var screen = await Screen(InventoryRunScenario.Continuous);
            // The continuous scenario shows the list view in the content region.
            var list = Assert.IsType<InventoryListViewModel>(_regions.Regions["InventoryDataContentRegion"].ActiveViews.Single());

            // Subscribe to the finish event before the start request, so that a quick start cannot
            // finish unseen.
            var started = Published<ShowcaseStartFinishedEvent>();
            _events.GetEvent<ShowcaseStartRequestedEvent>().Publish();
            await started;
            // Each tag read twice: the first read of each has been handed on in full, logged too.
            SpinWait.SpinUntil(() => screen.UniqueTagEpcs.Count == 2 && list.DataCollection.Count == 2 && list.DataCollection.All(r => r.ReadCount >= 2), Timeout);
            // The spin can time out silently, so the counts are asserted separately.
            Assert.Equal((2, 2), (screen.UniqueTagEpcs.Count, list.DataCollection.Count));
            // While the run is going, the tag memory command is not offered for a row.
            Assert.False(list.NavigateToTagMemoryAccessCommand.CanExecute(list.DataCollection[0]));
            await StopRun();

            Assert.False(reader.IsRunning);
            // The EPCs are sorted descending because the E2 tag sorts after the 30 tag, which
            // matches the order of the expected array.
            Assert.Equal(new[] { Epc, Other }, screen.UniqueTagEpcs.Select(e => e.ToString()).OrderByDescending(e => e));
            var lines = File.ReadAllLines(Directory.GetFiles(logs, "dock__*.csv").Single());
            // In the session log, the second line names the reader, the third is the manager's
            // field header, and each line after that has the EPC in its second column.
            Assert.StartsWith("// ReaderName=" + reader.Hostname + ",", lines[1]);
            Assert.Equal(_container.Resolve<IInventoryDataSourceManager>().GetFieldHeader(), lines[2]);
            Assert.Equal(new[] { Epc, Other }, lines.Skip(3).Select(l => l.Split(',')[1]).Distinct().OrderByDescending(e => e));

            // The list's context menu asks for the tag memory screen with the row's tag.
            TagInformation requested = null;
            // PublisherThread makes the handler run inside Execute, so the request is set by the
            // time Execute returns.
            _events.GetEvent<TagMemoryAccessRequestedEvent>().Subscribe(tag => requested = tag, ThreadOption.PublisherThread, true, tag => true);
            var row = list.DataCollection.Single(r => r.Epc.ToString() == Epc);
            Assert.True(list.NavigateToTagMemoryAccessCommand.CanExecute(row));
            list.NavigateToTagMemoryAccessCommand.Execute(row);
            // The request carries the row's EPC, the TID from the description and the reader that
            // last read the tag.
            Assert.Equal((Epc, "E2801160200074CF", reader.Hostname), (requested.Epc.ToString(), requested.Tid.ToString(), requested.LastReadFrom));
        }

        [Fact]
        public async Task AnAtlasReaderBesideAnOctaneReaderIsListedAndLoggedInTheSameRun()
        {
            const string AtlasEpc = "E2003411B802011803051234";
            var logs = await LogTags();
            var octane = await Add("{\"model\":\"SpeedwayR420\"," + Tags + "}");
            var description = Path.Combine(_paths.Root, "atlas.json");
            File.WriteAllText(description, "{\"serialNumber\":\"370-21-0002\",\"tags\":[{\"epc\":\"" + AtlasEpc + "\",\"antennas\":[1]}]}");
            // The device is started from a description file and disposed at the end of the test.
            using var device = AtlasDevice.Start(description);
            // As AtlasModule registers its reader kind.
            _container.Resolve<ISdkRegistry>().RegisterSdkFactory<AtlasDataSourceFactory>();
            // The Atlas reader is added by host and port under the kind its factory registered.
            await _container.Resolve<IDataSourceLifeTimeManager>().AddDataSource(device.Host + ":" + device.Port, "", "Atlas");
            // The Octane reader is already known, so the Atlas reader is the other source the
            // manager holds.
            var atlas = _container.Resolve<IInventoryDataSourceManager>().DataSources.Single(ds => ds != octane);
            await Screen(InventoryRunScenario.Continuous);
            var list = Assert.IsType<InventoryListViewModel>(_regions.Regions["InventoryDataContentRegion"].ActiveViews.Single());

            var started = Published<ShowcaseStartFinishedEvent>();
            _events.GetEvent<ShowcaseStartRequestedEvent>().Publish();
            await started;
            SpinWait.SpinUntil(() => list.DataCollection.Count == 3 && list.DataCollection.All(r => r.ReadCount >= 2), Timeout);
            await StopRun();

            Assert.Equal((false, false), (octane.IsRunning, atlas.IsRunning));
            var tags = new[] { AtlasEpc, Epc, Other }.OrderBy(e => e);
            Assert.Equal(tags, list.DataCollection.Select(r => r.Epc.ToString()).OrderBy(e => e));
            var lines = File.ReadAllLines(Directory.GetFiles(logs, "dock__*.csv").Single());
            // Lines starting with a slash are skipped before the EPC column is compared, and the
            // log must hold all three tags.
            Assert.Equal(tags, lines.Where(l => !l.StartsWith("/")).Select(l => l.Split(',')[1]).Distinct().OrderBy(e => e));
        }

        [Theory]
        [InlineData(InventoryRunScenario.GPI_Triggered, 2, true, "Denied: A GPI triggered run needs exactly one enabled reader.")]
        [InlineData(InventoryRunScenario.GPI_Triggered, 1, false, "Denied: No GPI auto start is enabled.")]
        [InlineData(InventoryRunScenario.Continuous, 1, true, "Warning: GPI auto start is enabled.")]
        public async Task AStartIsDeniedOrWarnedByTheReadersGpiAutoStart(InventoryRunScenario scenario, int readers, bool autoStart, string answer)
        {
            // Each reader has a single GPI; only the first one may get auto start on port 1, and
            // only when autoStart is set.
            for (int i = 0; i < readers; i++)
            {
                var reader = await Add("{\"model\":\"SpeedwayR420\",\"gpis\":[false]}");
                // As the reader's inventory configuration tab sets GPI 1 to start a run.
                reader.InventoryConfiguration.GpiConfiguration.GpiControls.Single(g => g.Port == 1).StartIsEnabled = autoStart && i == 0;
            }
            await Screen(scenario);
            var answers = new List<string>();
            _events.GetEvent<ShowcaseStartDeniedEvent>().Subscribe(m => answers.Add("Denied: " + m), ThreadOption.PublisherThread, true, m => true);
            _events.GetEvent<ShowcaseStartApprovedEventWithWarning>().Subscribe(m => answers.Add("Warning: " + m), ThreadOption.PublisherThread, true, m => true);

            var started = Published<ShowcaseStartFinishedEvent>();
            _events.GetEvent<ShowcaseStartRequestedEvent>().Publish();
            // The answer is checked right after Publish, so the denial or warning has to be
            // published synchronously during the start request.
            Assert.Equal(answer, Assert.Single(answers));
            // Denied starts are not awaited; only the warned continuous start actually runs, and
            // it then has to be stopped.
            if (scenario == InventoryRunScenario.Continuous)
            {
                // A warning still starts the run.
                await started;
                await StopRun();
            }
        }

        /// <summary>
        /// A margin test runs each power step on temporary copies of the readers' configurations and
        /// gives the readers their own back at the end. Its run scenario builds a Windows sound player,
        /// which cannot load here, so the steps are taken as the inventory screen takes them.
        /// </summary>
        [Fact]
        public async Task AMarginTestReadsAtTheStepPowerOnATemporaryConfigurationAndRestoresTheReader()
        {
            var reader = (IInventoryDataSource<Settings>)await Add("{\"model\":\"SpeedwayR420\"," + Tags + "}");
            // The reader's own configuration is kept so the test can check that the same object is
            // handed back.
            var configuration = reader.Configuration;
            var power = configuration.Content.Antennas.GetAntenna(1).TxPowerInDbm;
            var manager = _container.Resolve<IInventoryDataSourceManager>();
            var configurator = _container.Resolve<IDataSourceRunScenarioConfigurator>();
            var read = new TaskCompletionSource<double>(TaskCreationOptions.RunContinuationsAsynchronously);
            manager.TagReport += (sender, r) => read.TrySetResult(r.TxPowerInDbm);

            await configurator.PrepareTemporaryConfigurations();
            // Every temporary configuration gets 15.25 dBm, which the first tag report of the run
            // must show.
            configurator.UpdateTemporaryConfigurations(c => c.TxPower = 15.25);
            await manager.StartAsync();
            Assert.Equal(15.25, await read.Task.WaitAsync(Timeout));
            await manager.StopAsync();
            await configurator.RemoveTemporaryConfiguration();

            Assert.Same(configuration, reader.Configuration);
            // The original power differs from 15.25, so an unchanged value shows that the step
            // power never reached the reader's own configuration.
            Assert.Equal((false, power), (power == 15.25, reader.Configuration.Content.Antennas.GetAntenna(1).TxPowerInDbm));
            // Temporary configurations can be removed only once after they are prepared; a second
            // removal throws.
            await Assert.ThrowsAsync<InvalidOperationException>(() => configurator.RemoveTemporaryConfiguration());
        }

        [Fact]
        public void ARowAveragesTheRssiOfAllItsReadsInLinearPower()
        {
            // These reports carry no EPC or source, because only the RSSI matters for this row.
            InventoryTagReport Read(double rssi) => new InventoryTagReport(DateTime.Now, null, null, rssi, null, 1, 920.25, 30);
            // The row starts from the -60 dBm read, then takes two -50 dBm reads: 1e-6 and twice
            // 1e-5 mW average 7e-6 mW, about -51.55 dBm, instead of the dBm mean of about -53.3.
            var row = new InventoryReportData(Read(-60), TimeSpan.Zero);
            row.NewTagRead(Read(-50), TimeSpan.FromSeconds(1));
            row.NewTagRead(Read(-50), TimeSpan.FromSeconds(2));
            // (1e-6 + 1e-5 + 1e-5) / 3 mW
            Assert.Equal(10 * Math.Log10(7e-6), row.RssiAverage.Value, 6);
        }

        [Fact]
        public void UpdatesBeforeThePlotHasLoadedItsSettingsArePassedOver()
        {
            // The plot is resolved but never navigated to, so it has not loaded its settings when
            // the start and the update arrive.
            var plot = _container.Resolve<UniqueTagPlotViewModel>();
            _events.GetEvent<InventoryActionEvent>().Publish(DataSourceAction.Start);
            _events.GetEvent<UniqueTagEvent>().Publish(new UniqueTagUpdate { UniqueTagCount = 3, ElapsedTime = TimeSpan.FromSeconds(2) });
            Assert.Empty(plot.DataPoints);
        }
    }
}
