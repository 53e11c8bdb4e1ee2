using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Regulatory;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Inventory.Interfaces;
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

namespace BrasaZa.Tests.OctaneSdk
{
    public class OctaneSdkTests : IDisposable
    {
        private const string Epc = "E2801160600002054C5A1B1F";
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

            var twice = await Assert.ThrowsAsync<DataSourceException>(() => _readers.AddDataSource(xspan.Hostname, "Again", Kind));
            Assert.Equal("A reader with the same serial number already exists.", twice.InnerException.Message);
            await Assert.ThrowsAsync<DataSourceException>(() => _readers.AddDataSource("sim-nowhere", "", Kind));
            await _readers.AddDataSource("sim-nowhere", "Dock", Kind, "SIM-GONE");
            Assert.Equal(4, _readers.DataSources.Count);
            Assert.Equal("SIM-GONE", Assert.IsAssignableFrom<IUnreachableDataSource>(_readers.DataSources.Last()).UniqueId);
        }

        [Fact]
        public async Task AReaderWhoseModelHasNoDefaultProfileIsRefused()
        {
            await Assert.ThrowsAsync<DataSourceException>(() => Add("{\"modelNumber\":2001999}"));
            Assert.Empty(_readers.DataSources);
        }

        [Fact]
        public async Task InventoryReportsTheDescribedTagsOnTheEnabledAntennasOnly()
        {
            var address = Describe("{\"model\":\"SpeedwayR420\",\"tags\":[" + Tag + ",{\"epc\":\"300833B2DDD9014000000001\",\"antennas\":[3]}]}");
            // The reader's own Default profile, seeded from the preset and saved with antenna 3 off.
            var profiles = _container.Resolve<IOctaneConfigurationManager>();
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
                    if (reports.Count == 2) twoCycles.SetResult(true);
                }
            };
            await manager.StartAsync();
            await twoCycles.Task.WaitAsync(TimeSpan.FromSeconds(5));
            await manager.StopAsync();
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
                done.TrySetResult(result);
            };

            // One operation on the tag's user memory: a read from word 0, a write from word 1.
            async Task<TagOperationResult> Run(TagOperationType type, int words, string password = null, string data = null)
            {
                var configuration = manager.EnabledDataSource.TagMemoryAccessConfiguration;
                (configuration.Epc, configuration.MemoryBank, configuration.OperationType, configuration.WordOffset) = (Epc, MemoryBank.User, type, type == TagOperationType.Write ? 1 : 0);
                (configuration.WordCount, configuration.AccessPassword, configuration.WriteData) = (words, password, data);
                done = new TaskCompletionSource<TagOperationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                await manager.StartAsync();
                var result = await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
                await manager.StopAsync();
                return result;
            }

            Assert.Equal("111122223333", (await Run(TagOperationType.Read, 3)).Data);
            Assert.Equal(TagOperationStatusCode.Success, (await Run(TagOperationType.Write, 1, "12345678", "ABCD")).StatusCode);
            Assert.Equal("1111ABCD3333", (await Run(TagOperationType.Read, 3)).Data);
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
            if (!reachable) Remove(reader.Hostname);
            var credentials = new EngineeringCredentials { Username = "root", Password = "secret", EngineeringCode = "0000" };

            var refused = await Assert.ThrowsAsync<EngineeringModeException>(() => reader.EnableEngineeringMode(credentials));
            Assert.Equal((message, 0, false), (refused.Message, reader.TxChannels.Count, reader.IsRunning));
        }
    }
}
