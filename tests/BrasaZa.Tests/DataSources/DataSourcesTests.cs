/*
 * Tests the data source services against the test container: the settings manager's per-reader
 * folders, and the lifetime manager's handling of new, duplicate, unreachable and deleted readers.
 * A fake factory answers from a ReachableReaders map that a test puts in the container, so a
 * hostname either yields a FakeReader with the mapped unique id or fails as unreachable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.Configuration;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Tests.Configuration;
using Prism.Events;
using Unity;
using Xunit;

namespace BrasaZa.Tests.DataSources
{
    public class DataSourcesTests : IDisposable
    {
        /// <summary>
        /// Readers that answer, by hostname, with their unique id.
        /// </summary>
        public class ReachableReaders : Dictionary<string, string>
        {
        }

        public class FakeReader : IDataSource
        {
            public string Hostname { get; set; }
            public string Nickname { get; set; }
            public string DisplayName => Nickname;
            public string DataSourceKind => "Fake";
            public string UniqueId { get; set; }
            public uint ModelNumber => 420;
            public List<double> TxPowersInDbm => new List<double>();
            public SkuRegion SkuRegion => SkuRegion.Fcc;
            public ReaderDimensionType ReaderDimensionType => ReaderDimensionType.ZeroDimension;
            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Takes its ReachableReaders map through its constructor, so the map must be in the
        /// container before the factory is built.
        /// </summary>
        public class FakeReaderFactory : IDataSourceFactory
        {
            private readonly ReachableReaders _readers;

            public FakeReaderFactory(ReachableReaders readers) => _readers = readers;

            public string DataSourceKind => "Fake";

            /// <summary>
            /// A known hostname yields a reader with the mapped id, while an unknown one returns a
            /// faulted task with an IOException, so the failure appears when the caller awaits, not
            /// at the call.
            /// </summary>
            public Task<IDataSource> InitializeDataSource(string hostname, string nickname = "", bool useTLS = false) =>
                _readers.TryGetValue(hostname, out var id)
                    ? Task.FromResult<IDataSource>(new FakeReader { Hostname = hostname, Nickname = nickname, UniqueId = id })
                    : Task.FromException<IDataSource>(new IOException("unreachable"));

            /// <summary>
            /// Connects to nothing: it wraps the given hostname, nickname and unique id in an
            /// UnreachableDataSource placeholder.
            /// </summary>
            public Task<IDataSource> InitializeUnreachableDataSource(string hostname, string nickname = "", string uniqueId = "") =>
                Task.FromResult<IDataSource>(new UnreachableDataSource(hostname, nickname, uniqueId));
        }

        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;

        public DataSourcesTests()
        {
            _container = _paths.CreateContainer();
        }

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task ReaderSettingsRoundTripAndDeletingThemDeletesTheReadersProfiles()
        {
            var manager = _container.Resolve<IDataSourceSettingsManager>();
            // The first load for an id creates DataSource.settings in a folder named by that id
            // under DataSourceSettingsLocation, at the default version 1.0.0.
            var settings = await manager.LoadSettings("370-21-0001");
            Assert.Equal("1.0.0", settings.Version.ToString());
            Assert.True(File.Exists(Path.Combine(_paths.DataSourceSettingsLocation, "370-21-0001", "DataSource.settings")));

            settings.Hostname = "127.0.0.1";
            settings.DataSourceKind = "Fake";
            // A fresh settings object already has entries for Inventory and Location, so indexing
            // them does not throw.
            settings.ShowcaseSourceSettings["Inventory"].IsUserEnabled = false;
            settings.ShowcaseSourceSettings["Location"].LastSelectedProfile = "Dock door";
            await manager.SaveSettings("370-21-0001", settings);
            await _container.Resolve<ICustomProfileManager>().SaveProfile("370-21-0001", "Inventory", new DataSourceConfig<string> { Name = "Default" }, 4);

            var loaded = (await manager.LoadAllSettings()).Single();
            Assert.Equal(("127.0.0.1", "Fake", "1.0.0"), (loaded.Hostname, loaded.DataSourceKind, loaded.Version.ToString()));
            Assert.False(loaded.ShowcaseSourceSettings["Inventory"].IsUserEnabled);
            Assert.Equal("Dock door", loaded.ShowcaseSourceSettings["Location"].LastSelectedProfile);

            // Deleting a reader's settings also removes its custom profiles, which is why the
            // profile load below throws FileNotFoundException.
            manager.DeleteSettings("370-21-0001");
            Assert.Empty(await manager.LoadAllSettings());
            await Assert.ThrowsAsync<FileNotFoundException>(() => _container.Resolve<ICustomProfileManager>().LoadProfile<string>("370-21-0001", "Inventory", "Default", 4));
        }

        [Fact]
        public async Task LifeTimeManagerKeysReadersByUniqueIdAndKeepsKnownUnreachableOnes()
        {
            _container.RegisterInstance(new ReachableReaders { { "127.0.0.1", "A" }, { "localhost", "A" } });
            _container.Resolve<ISdkRegistry>().RegisterSdkFactory<FakeReaderFactory>();
            var added = new List<IDataSource>();
            // Collects every data source published through AddDataSourceEvent, to show later that
            // refused adds publish nothing.
            _container.Resolve<IEventAggregator>().GetEvent<AddDataSourceEvent>().Subscribe(added.Add);
            var manager = _container.Resolve<IDataSourceLifeTimeManager>();

            await manager.AddDataSource("127.0.0.1", "Dock", "Fake");
            // The same reader under another hostname is refused, as is an unreachable new one.
            var duplicate = await Assert.ThrowsAsync<DataSourceException>(() => manager.AddDataSource("localhost", "", "Fake"));
            Assert.Equal("Unable to add reader: Host localhost not found.", duplicate.Message);
            await Assert.ThrowsAsync<DataSourceException>(() => manager.AddDataSource("127.0.0.2", "", "Fake"));

            // A known reader that does not answer is kept as a placeholder.
            await manager.AddDataSource("127.0.0.3", "Back", "Fake", "B");
            // Because a unique id was passed, the failed connection becomes an
            // UnreachableDataSource of kind No Data, placed last in the list.
            var placeholder = Assert.IsAssignableFrom<IUnreachableDataSource>(manager.DataSources.Last());
            Assert.Equal(("B", "No Data"), (placeholder.UniqueId, placeholder.DataSourceKind));
            Assert.Equal(new[] { "A", "B" }, added.Select(d => d.UniqueId));
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.3" }, manager.DataSourceHostnames);

            // Creating settings for B puts its folder on disk, so the delete below can be seen to
            // remove it.
            await _container.Resolve<IDataSourceSettingsManager>().LoadSettings("B");
            manager.DeleteDataSource(placeholder);
            Assert.Equal(new[] { "A" }, manager.DataSources.Select(d => d.UniqueId));
            Assert.False(Directory.Exists(Path.Combine(_paths.DataSourceSettingsLocation, "B")));
        }
    }
}
