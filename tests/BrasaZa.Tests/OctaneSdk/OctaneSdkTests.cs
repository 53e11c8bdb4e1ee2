/*
 * Drives the data source lifetime manager and the inventory, tag memory, location, direction,
 * regulatory and GPIO paths against simulated readers. Each reader is a JSON description that
 * Describe turns into an address. Describing again under that address changes what the reader
 * reports, and Remove takes it off, which is how the tests simulate tags moving and readers
 * dropping off the network. Every test gets a fresh container on its own settings folder, which
 * Dispose releases. The asynchronous tests register a report handler and call StartAsync, wait on
 * a TaskCompletionSource with a timeout, then call StopAsync and assert on the reports collected
 * under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Regulatory;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Direction;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Location;
using BrasaZa.Location.Interfaces;
using BrasaZa.OctaneSdk;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.Tests.Configuration;
using Impinj.OctaneSdk;
using Unity;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;
using Settings = Impinj.OctaneSdk.Settings;
using MemoryBank = BrasaZa.TagMemory.Enums.MemoryBank;
using LocationReportType = BrasaZa.Location.LocationReportType;
using DirectionReportType = BrasaZa.Direction.DirectionReportType;

namespace BrasaZa.Tests.OctaneSdk
{
    public class OctaneSdkTests : IDisposable
    {
        private const string Epc = "E2801160600002054C5A1B1F";
        private const string Other = "300833B2DDD9014000000001";
        /// <summary>
        /// This tag holds three user-memory words, an access password and a lock on user memory,
        /// and is seen on antennas 1 and 3; the tests assert its TID and user words as given here.
        /// </summary>
        private const string Tag = "{\"epc\":\"" + Epc + "\",\"tid\":\"E2801160200074CF\",\"user\":\"111122223333\",\"accessPassword\":\"12345678\",\"locked\":[\"User\"],\"antennas\":[1,3]}";
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        private readonly IDataSourceLifeTimeManager _readers;

        public OctaneSdkTests()
        {
            _container = CreateContainer(_paths);
            _readers = _container.Resolve<IDataSourceLifeTimeManager>();
        }

        public void Dispose() => _paths.Dispose();

        /// <summary>
        /// Adds the reader under an empty name and finds it again by the hostname it was added
        /// under.
        /// </summary>
        private async Task<IDataSource> Add(string description)
        {
            var address = Describe(description);
            await _readers.AddDataSource(address, "", Kind);
            return _readers.DataSources.Single(ds => ds.Hostname == address);
        }

        [Fact]
        public async Task ReadersAreAddedByModelOnceEachAndAKnownReaderOutOfReachIsKept()
        {
            Assert.IsType<SpeedwayDataSource>(await Add("{\"model\":\"SpeedwayR420\"}"));
            var xspan = Assert.IsType<XSpanDataSource>(await Add("{\"model\":\"XSpan\"}"));
            var xarray = Assert.IsType<XArrayDataSource>(await Add("{\"model\":\"XArray\"}"));
            // Each feature gets its own Default profile.
            Assert.Equal(("9", "8"), (((IDirectionDataSource)xspan).SectorNames.Left, ((IOctaneDirectionDataSource)xspan).SectorNames.Top));
            Assert.Equal(SpatialMode.Direction, ((IDirectionDataSource<Settings>)xarray).Configuration.Content.SpatialConfig.Mode);
            Assert.Equal(SpatialMode.Location, ((ILocationDataSource<Settings>)xarray).Configuration.Content.SpatialConfig.Mode);
            Assert.Equal(52, ((IInventoryDataSource<Settings>)xarray).Configuration.Content.Antennas.Length);

            // Adding a reader a second time fails on the duplicate serial number, with the reason
            // carried as the inner exception.
            var twice = await Assert.ThrowsAsync<DataSourceException>(() => _readers.AddDataSource(xspan.Hostname, "Again", Kind));
            Assert.Equal("A reader with the same serial number already exists.", twice.InnerException.Message);
            await Assert.ThrowsAsync<DataSourceException>(() => _readers.AddDataSource("sim-nowhere", "", Kind));
            // An address that cannot be reached is refused unless a unique id is given; with one,
            // it is kept as an unreachable data source.
            await _readers.AddDataSource("sim-nowhere", "Dock", Kind, "SIM-GONE");
            // Three reachable readers plus the unreachable one.
            Assert.Equal(4, _readers.DataSources.Count);
            Assert.Equal("SIM-GONE", Assert.IsAssignableFrom<IUnreachableDataSource>(_readers.DataSources.Last()).UniqueId);
        }

        [Fact]
        public async Task AReaderWhoseModelHasNoDefaultProfileIsRefused()
        {
            await Assert.ThrowsAsync<DataSourceException>(() => Add("{\"modelNumber\":2001999}"));
            // A refused reader leaves nothing behind in the list.
            Assert.Empty(_readers.DataSources);
        }

        [Fact]
        public async Task InventoryReportsTheDescribedTagsOnTheEnabledAntennasOnly()
        {
            var address = Describe("{\"model\":\"SpeedwayR420\",\"tags\":[" + Tag + ",{\"epc\":\"" + Other + "\",\"antennas\":[3]}]}");
            // The reader's own Default profile, seeded from the preset and saved with antenna 3 off.
            var profiles = _container.Resolve<IOctaneConfigurationManager>();
            // The profile is stored under "SIM-" plus the address before the reader is added, and
            // the test expects the reader to load it under that id.
            var profile = (await profiles.GetProfiles("Inventory", 2001002, "SIM-" + address, 4)).Single();
            profile.Content.Antennas.GetAntenna(3).IsEnabled = false;
            await profiles.SaveProfile("SIM-" + address, "Inventory", profile, 4);
            var manager = _container.Resolve<IInventoryDataSourceManager>();
            await _readers.AddDataSource(address, "", Kind);

            var reports = new List<(string, string, int)>();
            var twoCycles = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            manager.TagReport += (sender, r) =>
            {
                lock (reports)
                {
                    reports.Add((r.Epc.ToString(), r.Tid.ToString(), r.AntennaId));
                    // SetResult is called only when the count reaches exactly 2, so it runs once
                    // even if more reports arrive.
                    if (reports.Count == 2) twoCycles.SetResult(true);
                }
            };
            await manager.StartAsync();
            await twoCycles.Task.WaitAsync(TimeSpan.FromSeconds(5));
            await manager.StopAsync();
            // Other is seen only on antenna 3, which is disabled, and Tag only counts on antenna
            // 1; two identical reports reduce to that single tuple.
            lock (reports) Assert.Equal((Epc, "E2801160200074CF", 1), reports.Distinct().Single());
        }

        [Fact]
        public async Task TagMemoryReadsTheDescribedWordsAndWritesWithTheAccessPassword()
        {
            var manager = _container.Resolve<ITagMemoryDataSourceManager>();
            await Add("{\"model\":\"XSpan\",\"tags\":[" + Tag + "]}");
            var results = new List<TagOperationResult>();
            TaskCompletionSource<TagOperationResult> done = null;
            manager.TagReport += (sender, result) =>
            {
                lock (results) results.Add(result);
                // TrySetResult ignores later reports for an operation that is already done, and
                // done is replaced before each run.
                done.TrySetResult(result);
            };

            // One operation on the tag's user memory: a read from word 0, a write from word 1.
            async Task<TagOperationResult> Run(TagOperationType type, int words, string password = null, string data = null)
            {
                var configuration = manager.EnabledDataSource.TagMemoryAccessConfiguration;
                (configuration.Epc, configuration.MemoryBank, configuration.OperationType, configuration.WordOffset) = (Epc, MemoryBank.User, type, type == TagOperationType.Write ? 1 : 0);
                (configuration.WordCount, configuration.AccessPassword, configuration.WriteData) = (words, password, data);
                // Created before StartAsync, so the first report of this operation completes it.
                done = new TaskCompletionSource<TagOperationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                await manager.StartAsync();
                var result = await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
                await manager.StopAsync();
                return result;
            }

            Assert.Equal("111122223333", (await Run(TagOperationType.Read, 3)).Data);
            Assert.Equal(TagOperationStatusCode.Success, (await Run(TagOperationType.Write, 1, "12345678", "ABCD")).StatusCode);
            Assert.Equal("1111ABCD3333", (await Run(TagOperationType.Read, 3)).Data);
            // The wrong password fails the write, and the following read shows memory unchanged.
            Assert.Equal(TagOperationStatusCode.Error, (await Run(TagOperationType.Write, 1, "87654321", "0000")).StatusCode);
            Assert.Equal("1111ABCD3333", (await Run(TagOperationType.Read, 3)).Data);
            // One result per operation.
            lock (results) Assert.Equal(5, results.Count);
        }

        [Theory]
        [InlineData(true, "Status='1,Error: engineering code refused'")]
        [InlineData(false, "Unable to connect to the reader's NDA port to enable engineering mode")]
        public async Task EngineeringModeIsRefused(bool reachable, string message)
        {
            var reader = (IOctaneRegulatoryDataSource)await Add("{\"model\":\"XArray\"}");
            // Removing the reader makes the connection itself fail, giving the second message; a
            // reachable reader gives the reader's own refusal.
            if (!reachable) Remove(reader.Hostname);
            var credentials = new EngineeringCredentials { Username = "root", Password = "secret", EngineeringCode = "0000" };

            var refused = await Assert.ThrowsAsync<EngineeringModeException>(() => reader.EnableEngineeringMode(credentials));
            // Either way no transmit channels are loaded and the reader is not left running.
            Assert.Equal((message, 0, false), (refused.Message, reader.TxChannels.Count, reader.IsRunning));
        }

        /// <summary>
        /// RunContinuationsAsynchronously keeps the awaiting test from continuing on the reader's
        /// thread inside the handler's lock.
        /// </summary>
        private static TaskCompletionSource<T> Pending<T>() => new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        [Fact]
        public async Task LocationReportsEachTagsDescribedPositionAndAnExitWhenItLeaves()
        {
            var manager = _container.Resolve<ILocationDataSourceManager>();
            const string stays = "{\"epc\":\"" + Epc + "\",\"x\":120,\"y\":-40}";
            var xarray = await Add("{\"model\":\"XArray\",\"tags\":[" + stays + ",{\"epc\":\"" + Other + "\",\"x\":-300,\"y\":55}]}");
            ((ILocationDataSource<Settings>)xarray).Configuration.Content.SpatialConfig.Location.TagAgeIntervalSeconds = 1;
            var reports = new List<(string, int, int, LocationReportType)>();
            var (entered, exited) = (Pending<bool>(), Pending<bool>());
            manager.TagReport += (sender, r) =>
            {
                lock (reports)
                {
                    reports.Add((r.Epc.ToString(), r.LocationXCentimeter, r.LocationYCentimeter, r.ReportType));
                    // Both tags have entered once two Entry reports have arrived; only then is the
                    // description changed.
                    if (reports.Count(t => t.Item4 == LocationReportType.Entry) == 2) entered.TrySetResult(true);
                    if (r.ReportType == LocationReportType.Exit) exited.TrySetResult(true);
                }
            };

            await manager.StartAsync();
            await entered.Task.WaitAsync(Timeout);
            // Describing the reader with only the staying tag makes Other disappear.
            Describe("{\"model\":\"XArray\",\"tags\":[" + stays + "]}", xarray.Hostname);
            await exited.Task.WaitAsync(Timeout);
            await manager.StopAsync();
            lock (reports)
            {
                // Distinct positions, ordered by EPC so Other ("3008…") comes before Epc
                // ("E280…").
                Assert.Equal(new[] { (Other, -300, 55), (Epc, 120, -40) }, reports.Select(r => (r.Item1, r.Item2, r.Item3)).Distinct().OrderBy(r => r.Item1));
                Assert.Equal((Other, -300, 55, LocationReportType.Exit), reports.Single(r => r.Item4 == LocationReportType.Exit));
            }
        }

        [Fact]
        public async Task ALocationRunTheReaderEndedIsStoppedSoTheNextRunReportsEachTagOnce()
        {
            var manager = _container.Resolve<ILocationDataSourceManager>();
            const string description = "{\"model\":\"XArray\",\"tags\":[{\"epc\":\"" + Epc + "\",\"x\":10,\"y\":20}]}";
            var xarray = (ILocationDataSource)await Add(description);
            int entries = 0;
            var entered = Pending<bool>();
            manager.TagReport += (sender, r) =>
            {
                if (r.ReportType != LocationReportType.Entry) return;
                Interlocked.Increment(ref entries);
                entered.TrySetResult(true);
            };

            await manager.StartAsync();
            await entered.Task.WaitAsync(Timeout);
            // The reader drops off the network and ends the run itself; the user then stops and starts again.
            Remove(xarray.Hostname);
            // The reader ends its own run once it is gone; the manager is stopped only after that.
            Assert.True(SpinWait.SpinUntil(() => !xarray.IsRunning, Timeout));
            await manager.StopAsync();
            Describe(description, xarray.Hostname);
            (entries, entered) = (0, Pending<bool>());
            await manager.StartAsync();
            await entered.Task.WaitAsync(Timeout);
            // Gives any duplicate Entry report time to arrive before stopping.
            await Task.Delay(200);
            await manager.StopAsync();
            Assert.Equal(1, entries);
        }

        [Fact]
        public async Task DirectionReportsTheTagsSectorChanges()
        {
            var manager = _container.Resolve<IDirectionDataSourceManager>();
            var xspan = await Add("{\"model\":\"XSpan\",\"tags\":[{\"epc\":\"" + Epc + "\",\"sectors\":[3]}]}");
            var reports = new List<(DirectionReportType, byte, short)>();
            var (entered, moved) = (Pending<bool>(), Pending<bool>());
            manager.TagReport += (sender, r) =>
            {
                lock (reports) reports.Add((r.DirectionReportType, r.FirstSeenSector, r.LastSeenSector));
                entered.TrySetResult(true);
                if (r.LastSeenSector == 5) moved.TrySetResult(true);
            };

            await manager.StartAsync();
            await entered.Task.WaitAsync(Timeout);
            Describe("{\"model\":\"XSpan\",\"tags\":[{\"epc\":\"" + Epc + "\",\"sectors\":[3,5]}]}", xspan.Hostname);
            await moved.Task.WaitAsync(Timeout);
            await manager.StopAsync();
            lock (reports)
            {
                // The first report has the tag entering in sector 3, first and last seen both 3.
                Assert.Equal((DirectionReportType.UturnEntrance, (byte)3, (short)3), reports[0]);
                // After sector 5 is added, the change is reported with 3 as first seen and 5 as
                // last seen.
                Assert.Equal((DirectionReportType.ActiveSectorChanged, (byte)3, (short)5), reports.First(r => r.Item3 == 5));
            }
        }

        [Fact]
        public async Task AGpiTriggeredInventoryReadsFromTheStartLevelToTheStopLevel()
        {
            // The second gpis entry is port 2, the port configured below.
            static string Described(bool level) => "{\"model\":\"SpeedwayR420\",\"gpis\":[false," + (level ? "true" : "false") + "],\"tags\":[" + Tag + "]}";
            var manager = _container.Resolve<IInventoryDataSourceManager>();
            var speedway = (IInventoryDataSource)await Add(Described(false));
            // As the inventory configuration view sets port 2 to start the run when high and stop it when low.
            var gpi = speedway.InventoryConfiguration.GpiConfiguration.GpiControls.Single(g => g.Port == 2);
            (gpi.StartTriggerLevel, gpi.StopTriggerLevel) = (GpiTriggerLevel.High, GpiTriggerLevel.Low);
            (gpi.StartIsEnabled, gpi.StopIsEnabled) = (true, true);
            int tags = 0;
            var (read, stopTrigger) = (Pending<bool>(), Pending<bool>());
            manager.TagReport += (sender, r) =>
            {
                Interlocked.Increment(ref tags);
                read.TrySetResult(true);
            };
            // Only the stop trigger's event on port 2 ends the wait.
            manager.ReaderEvent += (sender, e) => { if (e is GpiChangedReaderEvent { IsAutoStop: true, PortNum: 2 }) stopTrigger.TrySetResult(true); };

            await manager.StartAsync();
            await Task.Delay(300);
            // Nothing is read while port 2 is low, although StartAsync has run.
            Assert.Equal(0, Volatile.Read(ref tags));
            Describe(Described(true), speedway.Hostname);
            await read.Task.WaitAsync(Timeout);
            Describe(Described(false), speedway.Hostname);
            await stopTrigger.Task.WaitAsync(Timeout);
            // The count at the moment of the stop trigger; Volatile.Read because the handler
            // increments it on another thread.
            int atStop = Volatile.Read(ref tags);
            await Task.Delay(300);
            // No tags arrive after the stop, and the reader is no longer running.
            Assert.Equal((atStop, false), (Volatile.Read(ref tags), speedway.IsRunning));
            await manager.StopAsync();
        }

        [Fact]
        public async Task TogglingAGpoSetsTheReadersOutput()
        {
            // As the diagnostics view toggles a port.
            var speedway = Assert.IsAssignableFrom<IDiagnosticDataSource>(await Add("{\"model\":\"SpeedwayR420\",\"gpoCount\":2}"));
            var gpo = speedway.GpoDataSource.GpoControls.Single(g => g.Port == 2);
            gpo.Toggle(!gpo.State);
            // Gpos returns the reader's outputs as a JSON array; port 2 is the second entry.
            Assert.Equal("[false,true]", Gpos(speedway.Hostname));
            gpo.Toggle(!gpo.State);
            // Toggling again turns the output off, and the port list and availability are
            // unchanged.
            Assert.Equal(("[false,false]", 2, true), (Gpos(speedway.Hostname), speedway.GpoDataSource.GpoControls.Count, speedway.GpoDataSource.IsGpoAvailable));
        }
    }
}
