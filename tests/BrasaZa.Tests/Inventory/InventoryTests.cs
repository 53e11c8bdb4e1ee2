/*
 * Checks the inventory data source manager with fake readers announced through the event
 * aggregator. A run starts only the enabled reader, forwards its tag reports and reader events in
 * arrival order, and publishes start and stop actions. A streaming error is republished as a data
 * source exception, stops the reader and ends the run. A reader that has been stopped is detached,
 * and a reader switched off during a run is still stopped when the run ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Events;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Events;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.Inventory
{
    public class InventoryTests : IDisposable
    {
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task RunStartsTheEnabledReadersForwardsTheirReportsAndStopsOnAStreamingError()
        {
            var container = _paths.CreateContainer();
            // As InventoryModule registers the manager; readers arrive as the lifetime manager adds them.
            container.RegisterType<IInventoryDataSourceManager, InventoryDataSourceManager>(new ContainerControlledLifetimeManager());
            var manager = container.Resolve<IInventoryDataSourceManager>();
            var aggregator = container.Resolve<IEventAggregator>();
            // Only Dock is enabled, so the run must leave Back untouched.
            var dock = new FakeInventorySource { Nickname = "Dock", IsUserEnabled = true };
            var back = new FakeInventorySource { Nickname = "Back" };
            aggregator.GetEvent<AddDataSourceEvent>().Publish(dock);
            aggregator.GetEvent<AddDataSourceEvent>().Publish(back);
            var actions = new List<DataSourceAction>();
            var errors = new List<DataSourceException>();
            var received = new List<object>();
            aggregator.GetEvent<InventoryActionEvent>().Subscribe(actions.Add);
            aggregator.GetEvent<DataSourceExceptionEvent>().Subscribe(errors.Add);
            manager.TagReport += (sender, report) => received.Add(report);
            manager.ReaderEvent += (sender, e) => received.Add(e);

            await manager.StartAsync();
            Assert.Equal(new[] { "Start" }, dock.Calls);
            Assert.Empty(back.Calls);
            var report = new InventoryTagReport(DateTime.Now, new Epc(new ushort[] { 0xE280, 0x1160 }), dock, -52.5, null, 2, 920.25, 30);
            var gpi = new GpiChangedReaderEvent(DateTime.Now, dock, 1, true);
            // The tag report and the GPI event arrive through two separate events but land in one
            // list, which checks that they keep their arrival order.
            dock.Report(report);
            dock.Event(gpi);
            Assert.Equal(new object[] { report, gpi }, received);

            // The failure alone triggers the error event, the reader's Stop, the Stop action and
            // the end of the run; the test never calls StopAsync.
            dock.Fail("Reader stream lost");
            Assert.Equal("Reader stream lost", Assert.Single(errors).Message);
            Assert.Equal(new[] { "Start", "Stop" }, dock.Calls);
            Assert.Equal(new[] { DataSourceAction.Start, DataSourceAction.Stop }, actions);
            Assert.False(manager.IsRunning);
            // Stopped readers are detached.
            dock.Report(report);
            // The report raised after the failure is not forwarded, so the count stays at the two
            // items from the run.
            Assert.Equal(2, received.Count);
        }

        [Fact]
        public async Task AReaderSwitchedOffDuringARunIsStoppedAndDetachedAtTheStop()
        {
            var container = _paths.CreateContainer();
            container.RegisterType<IInventoryDataSourceManager, InventoryDataSourceManager>(new ContainerControlledLifetimeManager());
            var manager = container.Resolve<IInventoryDataSourceManager>();
            var dock = new FakeInventorySource { Nickname = "Dock", IsUserEnabled = true };
            container.Resolve<IEventAggregator>().GetEvent<AddDataSourceEvent>().Publish(dock);
            var received = 0;
            manager.TagReport += (sender, report) => received++;

            await manager.StartAsync();
            // Switching the reader off mid-run does not spare it: StopAsync still stops it, and
            // its later report is dropped.
            dock.IsUserEnabled = false;
            await manager.StopAsync();
            dock.Report(new InventoryTagReport(DateTime.Now, new Epc(new ushort[] { 0xE280, 0x1160 }), dock, -52.5, null, 2, 920.25, 30));
            Assert.Equal(new[] { "Start", "Stop" }, dock.Calls);
            Assert.Equal(0, received);
        }
    }
}
