/*
 * Checks the direction data source manager against fake and simulated readers. Enabling a second
 * added reader switches the first one off. The manager starts and stops the reader it started, and
 * it forwards that reader's tag reports only between start and stop. A simulated xSpan reports one
 * tag entering and then exiting. Each test builds its container from its own settings paths, which
 * the class disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Direction;
using BrasaZa.Direction.Events;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;
using Settings = Impinj.OctaneSdk.Settings;

namespace BrasaZa.Tests.Direction
{
    public class DirectionTests : IDisposable
    {
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task OneReaderStaysEnabledAndItsReportsAreForwardedWhileRunning()
        {
            var container = _paths.CreateContainer();
            // As DirectionModule registers the manager.
            container.RegisterType<IDirectionDataSourceManager, DirectionDataSourceManager>(new ContainerControlledLifetimeManager());
            var manager = container.Resolve<IDirectionDataSourceManager>();
            var aggregator = container.Resolve<IEventAggregator>();
            // Dock arrives enabled and Back disabled, both announced the way the lifetime manager
            // announces a reader it has added.
            var (dock, back) = (new FakeDirectionSource { Nickname = "Dock", IsUserEnabled = true }, new FakeDirectionSource { Nickname = "Back" });
            aggregator.GetEvent<AddDataSourceEvent>().Publish(dock);
            aggregator.GetEvent<AddDataSourceEvent>().Publish(back);
            // Back is enabled only after both readers are known, so the manager has to switch Dock
            // off to keep Back as its single enabled source.
            back.IsUserEnabled = true;
            Assert.Equal((false, back), (dock.IsUserEnabled, manager.EnabledDataSource));
            // Deleting another reader keeps the enabled one, whose header the log needs.
            aggregator.GetEvent<DeleteDataSourceEvent>().Publish(dock);
            Assert.Equal("// Nickname=Back", manager.GetConfigurationHeader());

            var actions = new List<DataSourceAction>();
            var reports = new List<DirectionTagReport>();
            aggregator.GetEvent<DirectionActionEvent>().Subscribe(actions.Add);
            manager.TagReport += (sender, report) => reports.Add(report);
            await manager.StartAsync();
            // The same report is raised once during the run and once after the stop; only the
            // first may reach TagReport.
            var exit = new DirectionTagReport(new Epc(new ushort[] { 0x3000 }), back, DirectionReportType.UturnExit, 3, 7, DateTimeOffset.Now, DateTimeOffset.Now);
            back.Report(exit);
            await manager.StopAsync();
            back.Report(exit);
            Assert.Same(exit, Assert.Single(reports));
            // The Start and Stop actions are published in that order, and the reader receives the
            // same calls in the same order.
            Assert.Equal(new[] { DataSourceAction.Start, DataSourceAction.Stop }, actions);
            Assert.Equal(new[] { "Start", "Stop" }, back.Calls);
        }

        [Fact]
        public async Task AReaderSwitchedOffDuringARunIsStillStoppedAtTheStop()
        {
            var container = _paths.CreateContainer();
            container.RegisterType<IDirectionDataSourceManager, DirectionDataSourceManager>(new ContainerControlledLifetimeManager());
            var manager = container.Resolve<IDirectionDataSourceManager>();
            var dock = new FakeDirectionSource { Nickname = "Dock", IsUserEnabled = true };
            container.Resolve<IEventAggregator>().GetEvent<AddDataSourceEvent>().Publish(dock);

            await manager.StartAsync();
            // Dock is switched off mid-run, yet the stop must still reach it, because it was
            // started with the run.
            dock.IsUserEnabled = false;
            await manager.StopAsync();
            Assert.Equal(new[] { "Start", "Stop" }, dock.Calls);
        }

        /// <summary>
        /// A tag at an xSpan is reported entering and, once out of sight, leaving by the sector it was last seen in:
        /// the reports the direction screen counts as active, then departed.
        /// The screen itself builds WPF rows (a dispatcher timer, a colour) for each report, so its counting does
        /// not run here.
        /// </summary>
        [Fact]
        public async Task ATagEnteringAndLeavingIsReportedAsAnEntranceThenAnExit()
        {
            // This container comes from the simulated reader helper; the description gives one
            // xSpan whose only tag is seen in sector 3.
            var container = CreateContainer(_paths);
            var manager = container.Resolve<IDirectionDataSourceManager>();
            var readers = container.Resolve<IDataSourceLifeTimeManager>();
            var address = Describe("{\"model\":\"XSpan\",\"tags\":[{\"epc\":\"300833B2DDD9014000000001\",\"sectors\":[3]}]}");
            await readers.AddDataSource(address, "", Kind);
            var xspan = (IDirectionDataSource<Settings>)readers.DataSources.Single();
            // A one-second tag age lets the reader report the tag gone soon after it leaves the
            // description, well inside the five-second wait below.
            xspan.Configuration.Content.SpatialConfig.Direction.TagAgeIntervalSeconds = 1;
            var reports = new List<(DirectionReportType, byte, short)>();
            var (entered, exited) = (Pending(), Pending());
            manager.TagReport += (sender, r) =>
            {
                // The handler runs on the reader's thread while the test thread reads the list at
                // the end, so both sides take the lock.
                lock (reports) reports.Add((r.DirectionReportType, r.FirstSeenSector, r.LastSeenSector));
                // TrySetResult ignores repeats, so every report after the first is harmless here.
                entered.TrySetResult(true);
                if (r.DirectionReportType == DirectionReportType.UturnExit) exited.TrySetResult(true);
            };

            await manager.StartAsync();
            await entered.Task.WaitAsync(TimeSpan.FromSeconds(5));
            // Rewriting the description at the same address with no tags takes the tag out of the
            // reader's sight.
            Describe("{\"model\":\"XSpan\",\"tags\":[]}", address);
            await exited.Task.WaitAsync(TimeSpan.FromSeconds(5));
            await manager.StopAsync();
            lock (reports)
            {
                Assert.Equal((DirectionReportType.UturnEntrance, (byte)3, (short)3), reports[0]);
                Assert.Equal((DirectionReportType.UturnExit, (byte)3, (short)3), reports.Last());
            }
        }

        /// <summary>
        /// Continuations run asynchronously, so the awaiting test code does not run inline inside
        /// the TagReport handler on the reader's thread.
        /// </summary>
        private static TaskCompletionSource<bool> Pending() => new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}
