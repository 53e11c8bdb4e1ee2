/*
 * Tests the tag-memory data-source manager and tag identification. One test registers the manager
 * in a container from TestSettingsPaths and feeds it fake readers through the add and delete
 * events. It then checks that only one reader keeps its user-enabled flag, that the enabled reader
 * runs the configured operation, and that a result completed after stopping is not reported. A
 * theory checks the text IdentifyTag gives for a tag's TID, or for a tag without one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.DataSources.Events;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.Tests.DataSources;
using Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace BrasaZa.Tests.TagMemory
{
    public class TagMemoryTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own settings paths, and Dispose releases them.
        /// </summary>
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task OneReaderStaysEnabledAndRunsTheConfiguredOperation()
        {
            var container = _paths.CreateContainer();
            // As TagMemoryModule registers the manager.
            container.RegisterType<ITagMemoryDataSourceManager, TagMemoryDataSourceManager>(new ContainerControlledLifetimeManager());
            var manager = container.Resolve<ITagMemoryDataSourceManager>();
            var add = container.Resolve<IEventAggregator>().GetEvent<AddDataSourceEvent>();
            var (a, b, c) = (new FakeTagMemorySource { Nickname = "A", IsUserEnabled = true }, new FakeTagMemorySource { Nickname = "B", IsUserEnabled = true }, new FakeTagMemorySource { Nickname = "C" });
            add.Publish(a);
            add.Publish(b);
            add.Publish(c);
            // a and b both arrive enabled, but only a, published first, keeps the flag; b is
            // switched off, and c never had it.
            Assert.Equal((true, false, a), (a.IsUserEnabled, b.IsUserEnabled, manager.EnabledDataSource));

            c.IsUserEnabled = true;
            // Enabling c later takes the flag from a, so the latest reader enabled is the one the
            // manager uses.
            Assert.Equal((false, c), (a.IsUserEnabled, manager.EnabledDataSource));
            // Deleting another reader keeps the enabled one.
            container.Resolve<IEventAggregator>().GetEvent<DeleteDataSourceEvent>().Publish(a);
            Assert.Same(c, manager.EnabledDataSource);

            var results = new List<TagOperationResult>();
            manager.TagReport += (sender, result) => results.Add(result);
            c.TagMemoryAccessConfiguration.OperationType = TagOperationType.Write;
            await manager.StartAsync();
            var failed = new TagOperationResult(DateTime.Now) { StatusCode = TagOperationStatusCode.Error, StatusMessage = "ERROR: Tag could not be found." };
            c.Complete(failed);
            await manager.StopAsync();
            // This completion comes after StopAsync, so it must not reach TagReport; the
            // single-result assertion below depends on this order.
            c.Complete(failed);
            Assert.Equal(new[] { "Write", "Stop" }, c.Calls);
            Assert.Same(failed, Assert.Single(results));
            Assert.False(manager.IsRunning);
        }

        [Theory]
        [InlineData(new ushort[] { 0xE280, 0x110C, 0x2000 }, "Class E2 : Impinj : Monza 4E")]
        [InlineData(new ushort[] { 0xE200, 0x6806 }, "Class E2 : NXP Semiconductors : G2iL")]
        [InlineData(new ushort[] { 0xE380, 0xB999 }, "Unknown Class : EM Microelectronics : Unknown Model")]
        [InlineData(null, "Unknown Tag Model: Enable Fast ID to identify")]
        public void TagIsIdentifiedFromItsTid(ushort[] tid, string expected)
        {
            // The EPC is the same in every case and only the TID varies; a null TID gives the tag
            // no TID at all, which yields the Fast ID hint.
            var tag = new TagInformation(new Epc(new ushort[] { 0x3000 }), tid == null ? null : new Tid(tid));
            Assert.Equal(expected, TagUtilities.IdentifyTag(tag));
        }
    }
}
