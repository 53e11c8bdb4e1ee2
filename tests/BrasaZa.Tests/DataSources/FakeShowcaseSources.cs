/*
 * Fake readers for showcase manager tests: a shared base records start, stop, read and write calls
 * in order and tracks whether it is running. Three subclasses add the inventory, tag memory and
 * direction interfaces, with methods that raise their reports when a test calls them. Raising an
 * event with no subscribers does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;

namespace BrasaZa.Tests.DataSources
{
    /// <summary>
    /// A reader as the showcase managers see it: it records the calls made to it and raises its
    /// reports when the test asks.
    /// </summary>
    public abstract class FakeShowcaseSource : IDataSource
    {
        /// <summary>
        /// Backs IsUserEnabled so the setter can compare the old and new values.
        /// </summary>
        private bool _isUserEnabled;

        public string Hostname => "127.0.0.1";
        public string Nickname { get; set; }
        public string DisplayName => Nickname;
        public string DataSourceKind => "Fake";
        /// <summary>
        /// The unique id is the nickname, so tests tell sources apart by the nickname they give
        /// them.
        /// </summary>
        public string UniqueId => Nickname;
        public uint ModelNumber => 420;
        public List<double> TxPowersInDbm => new List<double>();
        public SkuRegion SkuRegion => SkuRegion.Fcc;
        public ReaderDimensionType ReaderDimensionType => ReaderDimensionType.ZeroDimension;
        /// <summary>
        /// Call names in the order made, for example StartAsync then StopAsync gives Start, Stop.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();
        public bool IsRunning { get; private set; }

        public bool IsUserEnabled
        {
            get => _isUserEnabled;
            set
            {
                // Setting the same value raises no PropertyChanged, so listeners see only real
                // changes.
                if (_isUserEnabled == value) return;
                _isUserEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUserEnabled)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataSourceException> StreamingError;

        /// <summary>
        /// Raises StreamingError with a DataSourceException carrying the message, as a reader
        /// failing mid-stream would.
        /// </summary>
        public void Fail(string message) => StreamingError?.Invoke(this, new DataSourceException(message));

        public Task StartAsync() => Call("Start", true);
        public Task StopAsync() => Call("Stop", false);

        /// <summary>
        /// Every operation completes at once: it logs the name and sets IsRunning, true for Start,
        /// Read and Write and false for Stop.
        /// </summary>
        protected Task Call(string name, bool running)
        {
            Calls.Add(name);
            IsRunning = running;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shared configuration header for the inventory and direction sources; a source with
        /// nickname Dock gives Nickname=Dock.
        /// </summary>
        public string Header() => "Nickname=" + Nickname;
    }

    public class FakeInventorySource : FakeShowcaseSource, IInventoryDataSource
    {
        public uint AntennaCount => 4;
        public double MinPowerStepDbm => 0.25;
        public IInventoryDataSourceConfiguration InventoryConfiguration => null;
        public event EventHandler<InventoryTagReport> InventoryReport;
        public event EventHandler<InventoryReaderEvent> InventoryReaderEvent;
        public string GetCommaSeparatedInventoryConfigurationHeader() => Header();
        public Task CreateTemporaryConfiguration() => Task.CompletedTask;
        public Task RestoreConfiguration() => Task.CompletedTask;
        public void Report(InventoryTagReport report) => InventoryReport?.Invoke(this, report);
        public void Event(InventoryReaderEvent e) => InventoryReaderEvent?.Invoke(this, e);
    }

    public class FakeTagMemorySource : FakeShowcaseSource, ITagMemoryDataSource
    {
        public class Configuration : ITagMemoryDataSourceConfiguration
        {
            public string Epc { get; set; }
            public MemoryBank MemoryBank { get; set; }
            public int WordCount { get; set; }
            public int WordOffset { get; set; }
            public string AccessPassword { get; set; }
            public TagOperationType OperationType { get; set; }
            public string WriteData { get; set; }
        }

        /// <summary>
        /// Starts as an empty Configuration with every field at its default, which a test can
        /// replace.
        /// </summary>
        public ITagMemoryDataSourceConfiguration TagMemoryAccessConfiguration { get; set; } = new Configuration();
        public event EventHandler<TagOperationResult> TagOperationResult;
        public Task StartReadOperationAsync() => Call("Read", true);
        public Task StartWriteOperationAsync() => Call("Write", true);
        public void Complete(TagOperationResult result) => TagOperationResult?.Invoke(this, result);
    }

    public class FakeDirectionSource : FakeShowcaseSource, IDirectionDataSource
    {
        public IDirectionSectorNames SectorNames { get; set; }
        public event EventHandler<DirectionTagReport> DirectionReport;
        public string GetCommaSeparatedDirectionConfigurationHeader() => Header();
        public void Report(DirectionTagReport report) => DirectionReport?.Invoke(this, report);
    }
}
