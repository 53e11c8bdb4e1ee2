/*
 * Tests for the tag memory access screen against a simulated Octane reader that holds one tag. The
 * constructor builds the container as the modules do, adds the reader, and navigates to the screen
 * with the tag, as the inventory list does. Each test then sets the screen's fields and runs its
 * Read or Write command through Run, which waits for the showcase stop that ends every operation
 * before the test checks status and words. Each test gets its own container, settings folder and
 * reader address, because xUnit builds a new instance per test.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Wpf;
using BrasaZa.TagLogging;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using BrasaZa.TagMemory.Wpf.ViewModels;
using BrasaZa.Tests.Configuration;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;

namespace BrasaZa.Tests.TagMemory
{
    public class TagMemoryWpfTests : IDisposable
    {
        private const string Epc = "E2801160600002054C5A1B1F";
        /// <summary>
        /// The reader's only tag: its user memory holds three words, the user bank is listed as
        /// locked, and an access password is given, so writes need that password.
        /// </summary>
        private const string Tag = "{\"epc\":\"" + Epc + "\",\"tid\":\"E2801160200074CF\",\"user\":\"111122223333\",\"accessPassword\":\"12345678\",\"locked\":[\"User\"],\"antennas\":[1]}";
        /// <summary>
        /// Bounds each wait in Run: if a command never reaches its stop, WaitAsync throws
        /// TimeoutException and the test fails instead of hanging.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _events;
        private readonly TagMemoryScreen _screen;

        /// <summary>
        /// The tag memory screen with its results handled where they arrive: the program queues them
        /// to the interface thread, and no dispatcher can be built here.
        /// </summary>
        private class TagMemoryScreen : TagMemoryAccessViewModel
        {
            public TagMemoryScreen(ITagMemoryDataSourceManager tagMemoryDataSourceManager, IEventAggregator eventAggregator,
                IRegionManager regionManager, ITagLogManager tagLogManager)
                : base(tagMemoryDataSourceManager, eventAggregator, regionManager, null, tagLogManager)
            {
                _invokeOnUIThread = false;
            }
        }

        public TagMemoryWpfTests()
        {
            _container = CreateContainer(_paths);
            _events = _container.Resolve<IEventAggregator>();
            var regions = new RegionManager(_container);
            regions.Regions.Add(new SingleActiveRegion { Name = "ShowcaseGuestRegion" });
            // As TagLoggingModule registers the log manager, TagMemoryModule the screen (resolving the
            // manager at start).
            _container.RegisterType<ITagLogManager, TagLogManager>(new ContainerControlledLifetimeManager())
                .RegisterInstance<IRegionManager>(regions)
                .RegisterTypeForNavigation<TagMemoryScreen>("TagMemoryAccessView")
                .Resolve<ITagMemoryDataSourceManager>();
            // The inventory screen's manager too, for a run on the same reader.
            _container.Resolve<IInventoryDataSourceManager>();
            var readers = _container.Resolve<IDataSourceLifeTimeManager>();
            // Waited on synchronously because a constructor cannot await.
            readers.AddDataSource(Describe("{\"model\":\"SpeedwayR420\",\"tags\":[" + Tag + "]}"), "", Kind).Wait();
            // As the inventory list's "Tag Memory Access" entry leads here with the tag.
            var tag = new TagInformation(new Epc(Convert.FromHexString(Epc)), new Tid(new ushort[] { 0xE280, 0x1160, 0x2000, 0x74CF }));
            regions.NavigateToShowcaseWithTagInformation("TagMemoryAccessView", tag);
            // The navigation must have made the screen the region's single active view, or Single
            // throws here.
            _screen = Assert.IsType<TagMemoryScreen>(regions.Regions["ShowcaseGuestRegion"].ActiveViews.Single());
        }

        public void Dispose() => _paths.Dispose();

        /// <summary>Runs a Read or Write command and waits for the operation's stop.</summary>
        private async Task Run(DelegateCommand command)
        {
            // Continuations run asynchronously, so the test does not resume on the thread that
            // publishes the stop event.
            var stopped = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Subscribing before Execute means a stop published at once is not missed; the true
            // keeps the lambda strongly referenced until it is unsubscribed.
            var token = _events.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() => stopped.TrySetResult(true), true);
            command.Execute();
            await stopped.Task.WaitAsync(Timeout);
            _events.GetEvent<ShowcaseStopFinishedEvent>().Unsubscribe(token);
        }

        /// <summary>
        /// The first three words, which is what the tests read with a word count of 3 from offset
        /// 0.
        /// </summary>
        private string[] Words => _screen.WordList.Take(3).Select(w => w.WordData).ToArray();

        [Fact]
        public async Task TheTagsUserMemoryIsReadAndTwoTypedCharactersAreWrittenWithTheAccessPassword()
        {
            // The navigation handed the tag's EPC to the screen.
            Assert.Equal(Epc, _screen.Epc);
            (_screen.SelectedMemoryBank, _screen.SelectedWordCount) = (MemoryBank.User, 3);
            await Run(_screen.ExecuteReadOperationCommand);
            // The stop event has arrived, so the screen no longer reports a running operation.
            Assert.Equal((TagOperationStatusCode.Success, false), (_screen.StatusCode, _screen.IsRunning));
            Assert.Equal(new[] { "1111", "2222", "3333" }, Words);

            (_screen.SelectedWordCount, _screen.SelectedWordOffset, _screen.AccessPassword) = (1, 1, "12345678");
            _screen.AsciiData = "AB";
            // An EPC typed in lower case names the same tag.
            _screen.Epc = Epc.ToLowerInvariant();
            // Count 1 at offset 1 writes only word 1.
            await Run(_screen.ExecuteWriteOperationCommand);
            Assert.Equal(TagOperationStatusCode.Success, _screen.StatusCode);
            (_screen.SelectedWordCount, _screen.SelectedWordOffset) = (3, 0);
            await Run(_screen.ExecuteReadOperationCommand);
            // Words 0 and 2 are unchanged; word 1 now holds the ASCII codes of A and B, 41 and 42.
            Assert.Equal(new[] { "1111", "4142", "3333" }, Words);
        }

        /// <summary>
        /// A read stopped while it still looks for its tag leaves no timeout behind to stop the reader's next run.
        /// </summary>
        [Fact]
        public async Task AReadStoppedBeforeItsTagIsFoundDoesNotStopTheReadersNextRun()
        {
            // No tag on the simulated reader has this EPC, so the read keeps searching until it is
            // stopped.
            _screen.Epc = "300833B2DDD9014000000001";
            _screen.ExecuteReadOperationCommand.Execute();
            // Gives the read time to start searching before the stop request.
            await Task.Delay(500);
            _events.GetEvent<ShowcaseStopRequestedEvent>().Publish();
            var inventory = _container.Resolve<IInventoryDataSourceManager>();
            // The reader must be enabled for the inventory manager, or StartAsync has nothing to
            // run.
            inventory.DataSources.Single().IsUserEnabled = true;
            var reads = 0;
            inventory.TagReport += (sender, report) => Interlocked.Increment(ref reads);
            await inventory.StartAsync();

            await Task.Delay(5000);
            // Counts reads over one more second, five seconds into the run; the count must still
            // grow.
            var before = reads;
            await Task.Delay(1000);
            Assert.True(reads > before, "The inventory run stopped.");
            await inventory.StopAsync();
        }

        [Fact]
        public async Task AWriteWithAWrongPasswordOrNonHexDataShowsTheErrorAndAnInvalidEpcIsNotStarted()
        {
            (_screen.SelectedMemoryBank, _screen.SelectedWordOffset, _screen.AccessPassword) = (MemoryBank.User, 1, "87654321");
            _screen.AsciiData = "AB";
            await Run(_screen.ExecuteWriteOperationCommand);
            // A wrong password fails the write, and word 0 shows xxxx in place of data.
            Assert.Equal((TagOperationStatusCode.Error, "xxxx"), (_screen.StatusCode, _screen.WordList[0].WordData));
            // Data that is not hex ends the write as a reader error does.
            _screen.WordList[0].WordData = "ZZZZ";
            await Run(_screen.ExecuteWriteOperationCommand);
            Assert.Equal((TagOperationStatusCode.Error, "xxxx"), (_screen.StatusCode, _screen.WordList[0].WordData));

            string denied = null;
            // Handled on the publisher thread, so denied is set before Execute returns and can be
            // checked without waiting.
            _events.GetEvent<ShowcaseStartDeniedEvent>().Subscribe(reason => denied = reason, ThreadOption.PublisherThread, true, reason => true);
            // G is not a hex digit, so the Epc property reports a validation error.
            _screen.Epc = "E280116G";
            Assert.Equal("ERROR - EPC not made of valid hexidecimal characters", _screen.GetErrors(nameof(_screen.Epc)).Cast<string>().Single());
            _screen.ExecuteReadOperationCommand.Execute();
            // The read is refused with this reason instead of being started.
            Assert.Equal("ERROR - Impossible to verify whether EPC is valid", denied);
        }
    }
}
