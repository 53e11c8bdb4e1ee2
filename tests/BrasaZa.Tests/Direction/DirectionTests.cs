using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.DataSources.Events;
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
            var (dock, back) = (new FakeDirectionSource { Nickname = "Dock", IsUserEnabled = true }, new FakeDirectionSource { Nickname = "Back" });
            aggregator.GetEvent<AddDataSourceEvent>().Publish(dock);
            aggregator.GetEvent<AddDataSourceEvent>().Publish(back);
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
            var exit = new DirectionTagReport(new Epc(new ushort[] { 0x3000 }), back, DirectionReportType.UturnExit, 3, 7, DateTimeOffset.Now, DateTimeOffset.Now);
            back.Report(exit);
            await manager.StopAsync();
            back.Report(exit);
            Assert.Same(exit, Assert.Single(reports));
            Assert.Equal(new[] { DataSourceAction.Start, DataSourceAction.Stop }, actions);
            Assert.Equal(new[] { "Start", "Stop" }, back.Calls);
        }
    }
}
