/*
 * Builds the main window's view model in a Unity container and drives it the way a user would,
 * with the test class itself registered as the settings, the tag list UI manager and the dialog
 * coordinator. The container comes from CreateContainer, and then a region manager, this instance
 * and the view managers are added to it. The test adds a simulated reader and then disables and
 * deletes it through the menu commands. It counts the aggregator's events through subscriptions
 * and polls the menu until the asynchronous updates arrive. The login stub records that it was
 * called, and Dispose removes the temporary settings folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Events;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Services;
using BrasaZa.Services.Interfaces;
using BrasaZa.Showcases.Wpf;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.Toi;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Toi.Wpf.Interfaces;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Wpf.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using Prism.Events;
using Prism.Regions;
using Semver;
using Unity;
using Unity.Lifetime;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;

namespace BrasaZa.Tests.Wpf
{
    /// <summary>
    /// The main window's view model with the services the modules register; the tag list actions
    /// (whose lookup holds a WPF colour) and the engineering login dialog are answered here.
    /// </summary>
    public class MainWindowTests : IToiStorageSettings, IToiSettings, IEngineeringModeSettings, IToiUIManager, IDialogCoordinator, IDisposable
    {
        /// <summary>
        /// Upper bound for every SpinUntil wait, so a menu change that never arrives fails its
        /// assertion after ten seconds instead of hanging the run.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Temporary settings folders: the TOI storage location is built under their Root, and
        /// Dispose releases them.
        /// </summary>
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        /// <summary>
        /// Set by ShowLoginAsync, so the test can wait until the engineering command has reached
        /// the login dialog.
        /// </summary>
        private bool _loginShown;

        /// <summary>
        /// TOI files go to a Tois folder below the temporary root, away from any real storage.
        /// </summary>
        public string ToiStorageLocation => Path.Combine(_paths.Root, "Tois");
        public string ToiFileExtension => ".toi";
        public SemVersion ToiStorageDefaultVersion => new SemVersion(1, 0, 0);
        public SemVersion ToiExportDefaultVersion => new SemVersion(1, 0, 0);
        /// <summary>
        /// Settable so the view model can switch engineering mode on; the test asserts it is still
        /// false after the login.
        /// </summary>
        public bool EngineeringModeEnabled { get; set; }

        public MainWindowTests()
        {
            // The menus follow reader and tag list changes on the UI thread: the aggregator posts them
            // to the context it was built in, here the thread pool's.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            _container = CreateContainer(_paths);
            // Restores the caller's context, so only the container's construction sees the
            // substitute.
            SynchronizationContext.SetSynchronizationContext(context);
            // The regions are built on the container and given one ContentRegion; as a
            // SingleActiveRegion it keeps at most one view active at a time.
            var regions = new RegionManager(_container);
            regions.Regions.Add(new SingleActiveRegion { Name = "ContentRegion" });
            // This instance answers for five interfaces. The three view and tag list managers are
            // container-controlled, so every resolve returns the same object, while the storage
            // manager is created anew on each resolve.
            _container.RegisterInstance<IRegionManager>(regions)
                .RegisterInstance<IToiStorageSettings>(this).RegisterInstance<IToiSettings>(this)
                .RegisterInstance<IEngineeringModeSettings>(this).RegisterInstance<IToiUIManager>(this).RegisterInstance<IDialogCoordinator>(this)
                .RegisterType<ISettingsViewManager, SettingsViewManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IShowcaseViewManager, ShowcaseViewManager>(new ContainerControlledLifetimeManager())
                .RegisterType<ITagsOfInterestManager, TagsOfInterestManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IToiStorageManager, ToiStorageManager>();
        }

        public void Dispose() => _paths.Dispose();

        [Fact]
        public async Task AReaderIsEnabledAndDeletedFromTheMenuAndARefusedEngineeringLoginChangesNothing()
        {
            var events = _container.Resolve<IEventAggregator>();
            var enabledChanged = 0;
            string cancelled = null;
            // Passing true keeps the lambda strongly referenced, so the counter cannot be
            // collected and silently stop counting.
            events.GetEvent<EnabledReadersChangedEvent>().Subscribe(() => enabledChanged++, true);
            // Delivered on the publisher thread, so the hostname is set by the time the delete
            // command returns and needs no wait.
            events.GetEvent<CancelPendingChangesEvent>().Subscribe(hostname => cancelled = hostname, ThreadOption.PublisherThread, true, null);
            var main = _container.Resolve<MainViewModel>();
            var readers = _container.Resolve<IDataSourceLifeTimeManager>();
            var inventory = _container.Resolve<IInventoryDataSourceManager>();

            // Adds a simulated reader named Dock that is described by model and serial number; the
            // menu fills in asynchronously, hence the spin wait.
            await readers.AddDataSource(Describe("{\"model\":\"SpeedwayR420\",\"serialNumber\":\"SIM-MAIN-1\"}"), "Dock", Kind);
            Assert.True(SpinWait.SpinUntil(() => main.DataSourceMenuNavigations.Count == 1, Timeout));
            var entry = main.DataSourceMenuNavigations.Single();
            Assert.Equal(("Dock", NavigationType.DataSource), (entry.DisplayName, entry.NavigationType));

            // The reader's switch sets the active showcase's reader interface, then the command runs.
            ((IInventoryDataSource)entry.DataSource).IsUserEnabled = false;
            main.UpdateEnabledDataSourcesCommand.Execute();
            // One command yields one EnabledReadersChangedEvent, and with the only reader
            // disabled, none remain enabled.
            Assert.Equal((1, false), (enabledChanged, inventory.HasEnabledDataSources));

            main.DeleteDataSourceCommand.Execute(entry);
            Assert.Equal(entry.DataSource.Hostname, cancelled);
            Assert.Empty(readers.DataSources);
            Assert.True(SpinWait.SpinUntil(() => main.DataSourceMenuNavigations.Count == 0, Timeout));
            // Deleting the reader also removes its settings folder, which is named after the
            // serial number.
            Assert.False(Directory.Exists(Path.Combine(_paths.DataSourceSettingsLocation, "SIM-MAIN-1")));

            main.EnableEngineeringFeaturesCommand.Execute();
            Assert.True(SpinWait.SpinUntil(() => _loginShown, Timeout));
            // The short sleep gives the view model time to act on the returned credentials before
            // the check that engineering mode stayed off.
            Thread.Sleep(100);
            Assert.False(EngineeringModeEnabled);
        }

        /// <summary>
        /// Shows no window: it records the call and hands back fixed credentials at once.
        /// </summary>
        public Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null)
        {
            _loginShown = true;
            return Task.FromResult(new LoginDialogData { Username = "engineer", Password = "engineer" });
        }

        /// <summary>
        /// Calls to the remaining dialog and tag list members are not expected here; each one
        /// throws NotSupportedException, which fails the test.
        /// </summary>
        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null) => throw new NotSupportedException();

        public void Import() => throw new NotSupportedException();

        public void Export(InternalTagsOfInterest tagsOfInterest) => throw new NotSupportedException();

        public void Delete(InternalTagsOfInterest internalTagsOfInterest) => throw new NotSupportedException();

        public void TagsOfInterestEnabled(InternalTagsOfInterest tagsOfInterest) => throw new NotSupportedException();
    }
}
