using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Linq;
using BrasaZa.Wpf.Update;
using BrasaZa.Wpf.Update.Events;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Models;
using BrasaZa.Wpf.Update.ViewModels;
using NuGet;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Xunit;

namespace BrasaZa.Tests.Update
{
    [CollectionDefinition(nameof(InstalledProgram), DisableParallelization = true)]
    public class InstalledProgram
    {
    }

    /// <summary>
    /// The update jobs as an installed program runs them: it sits in &lt;root&gt;/app-1.0.0 (the base directory, where
    /// the update framework reads the installed version, is set there for each test) with Update.exe one level above
    /// the update assembly's folder; the channel is a folder each test fills. Both are process-wide, so these tests run
    /// alone. Updater and AutoUpdateChecker are made as WpfUpdateModule registers them (its Initialize names the WPF
    /// settings view, so it does not run here). The test assembly sits in no app- folder: the channel counts as Preview,
    /// so the check skips the Stable channel's signature check.
    /// </summary>
    [Collection(nameof(InstalledProgram))]
    public class UpdateTests : IUpdateSettings, IDisposable
    {
        private static readonly string UpdateExe = Path.Combine(Path.GetDirectoryName(typeof(Updater).Assembly.Location), "..", "Update.exe");
        private readonly string _root = Path.Combine(Path.GetTempPath(), "brasaza-update-" + Guid.NewGuid().ToString("N"));
        private readonly object _baseDirectory = AppContext.GetData("APP_CONTEXT_BASE_DIRECTORY");
        private readonly IEventAggregator _events = new EventAggregator();
        private readonly Updater _updater;

        public UpdateChannelType UpdateChannel => UpdateChannelType.Preview;
        public string UpdateChannelPath => Path.Combine(_root, "channel");
        public bool PromptForUpdates { get; set; } = true;
        public DateTime LastUpdateCheck { get; set; }

        public UpdateTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "app-1.0.0"));
            Directory.CreateDirectory(UpdateChannelPath);
            AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", Path.Combine(_root, "app-1.0.0") + Path.DirectorySeparatorChar);
            File.WriteAllBytes(UpdateExe, new byte[0]);
            _updater = new Updater(new UpdateFactory(this), this);
        }

        public void Dispose()
        {
            AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", _baseDirectory);
            File.Delete(UpdateExe);
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Puts a package of the version, with the release notes in its .nuspec, into the channel and lists it in RELEASES.
        /// </summary>
        private string Publish(string version, string releaseNotes)
        {
            var file = $"BrasaZa-{version}-full.nupkg";
            var path = Path.Combine(UpdateChannelPath, file);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (var nuspec = zip.CreateEntry("BrasaZa.nuspec").Open())
                {
                    new XElement("package", new XElement("metadata", new XElement("version", version),
                        new XElement("releaseNotes", releaseNotes))).Save(nuspec);
                }
                zip.CreateEntry("lib/net10.0-windows/BrasaZa.exe");
            }
            File.AppendAllText(Path.Combine(UpdateChannelPath, "RELEASES"),
                $"{Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(path)))} {file} {new FileInfo(path).Length}\n");
            return path;
        }

        private TaskCompletionSource<object> FirstPublished()
        {
            var published = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            _events.GetEvent<UpdateNotificationEvent>().Subscribe(r => published.TrySetResult(r), ThreadOption.PublisherThread, true, null);
            _events.GetEvent<UpdateExceptionEvent>().Subscribe(e => published.TrySetResult(e), ThreadOption.PublisherThread, true, null);
            return published;
        }

        [Fact]
        public async Task ScheduledCheckPublishesTheNewestReleaseWithItsVersionAndNotes()
        {
            Publish("1.0.0", "<p>First</p>");
            Publish("1.1.0", "<p>Faster reads\nTag logging</p>");
            Publish("1.0.5", "<p>Fixes</p>");
            var published = FirstPublished();

            await new AutoUpdateChecker(_updater, this, _events).CheckForScheduledUpdate();

            var release = Assert.IsType<ReleaseInfo>(await published.Task);
            Assert.Equal(("1.1.0", "<p>Faster reads\nTag logging</p>"), (release.NewVersion.ToString(), release.ReleaseNotes));
            Assert.True(File.Exists(Path.Combine(_root, "packages", "BrasaZa-1.1.0-full.nupkg")));
            Assert.NotEqual(default, LastUpdateCheck);
        }

        /// <summary>
        /// An equal version is no update; with prompts off, or outside an installed program, the scheduled check
        /// publishes nothing even when a newer release is there.
        /// </summary>
        [Fact]
        public async Task NoUpdateForAnEqualVersionAndNoScheduledCheckWhenOffOrNotInstalled()
        {
            Publish("1.0.0", "<p>First</p>");
            var published = FirstPublished();
            var checker = new AutoUpdateChecker(_updater, this, _events);

            Assert.Null(await _updater.CheckForUpdate());
            Assert.Equal(default, LastUpdateCheck);

            Publish("1.1.0", "<p>Second</p>");
            PromptForUpdates = false;
            await checker.CheckForScheduledUpdate();
            PromptForUpdates = true;
            File.Delete(UpdateExe);
            await checker.CheckForScheduledUpdate();
            Assert.False(published.Task.IsCompleted);
        }

        /// <summary>
        /// Check now publishes what the check finds: the newer release, null when up to date (the main view then says
        /// so), or the error when the channel cannot be read. The switch turns the prompts off; no value leaves them.
        /// </summary>
        [Fact]
        public async Task SettingsPageChecksNowAndSwitchesAutomaticUpdates()
        {
            var settings = new UpdateSettingsViewModel(_events, this, _updater, new AutoUpdateChecker(_updater, this, _events));
            var published = FirstPublished();
            settings.CheckForUpdateCommand.Execute();
            Assert.IsType<FileNotFoundException>(await published.Task);

            Publish("1.0.0", "<p>First</p>");
            published = FirstPublished();
            settings.CheckForUpdateCommand.Execute();
            Assert.Null(await published.Task);

            Publish("1.1.0", "<p>Second</p>");
            published = FirstPublished();
            settings.CheckForUpdateCommand.Execute();
            Assert.Equal("1.1.0", Assert.IsType<ReleaseInfo>(await published.Task).NewVersion.ToString());

            settings.AutomaticUpdatesSetCommand.Execute(false);
            settings.AutomaticUpdatesSetCommand.Execute(null);
            Assert.Equal((true, false, false), (settings.IsInstalledApp, PromptForUpdates, settings.EnableAutomaticUpdates));
        }

        /// <summary>
        /// The notification lists the lines of the notes' paragraph (other notes as they are) and offers the update
        /// only for a newer version; Never remind me turns the prompts off and closes it.
        /// </summary>
        [Fact]
        public void NotificationShowsTheReleaseAndNeverRemindMeStopsPrompts()
        {
            var notification = new UpdateNotificationViewModel(_updater, this);
            var finished = 0;
            notification.FinishInteraction = () => finished++;

            notification.Notification = new Notification { Content = new ReleaseInfo(SemanticVersion.Parse("1.1.0"), "<p>Faster reads\nTag logging</p>") };
            Assert.Equal(("1.0.0", $"- Faster reads{Environment.NewLine}- Tag logging{Environment.NewLine}", true),
                (notification.CurrentVersion.ToString(), notification.ReleaseNotes, notification.UpdateCommand.CanExecute()));

            notification.Notification = new Notification { Content = new ReleaseInfo(SemanticVersion.Parse("1.0.0"), "Same") };
            Assert.Equal(("Same", false, false), (notification.ReleaseNotes, notification.UpdateCommand.CanExecute(), notification.NeverRemindMeCommand.CanExecute()));

            notification.NeverRemindMeCommand.Execute();
            Assert.Equal((false, 1), (PromptForUpdates, finished));
        }

        /// <summary>
        /// Update now with a package that does not match its checksum: nothing is unpacked, the notification tells
        /// of the failure with the reason and closes.
        /// </summary>
        [Fact]
        public async Task UpdateNowReportsAFailedDownload()
        {
            File.AppendAllText(Publish("1.1.0", "<p>Second</p>"), "x");
            var notification = new UpdateNotificationViewModel(_updater, this);
            var finished = new TaskCompletionSource<INotification>(TaskCreationOptions.RunContinuationsAsynchronously);
            INotification result = null;
            notification.UpdateCompleteNotification.Raised += (sender, e) => result = e.Context;
            notification.FinishInteraction = () => finished.TrySetResult(result);

            notification.UpdateCommand.Execute();

            var shown = await finished.Task;
            Assert.Equal("Update failed", shown.Title);
            Assert.Equal("An error occurred trying to update the application.\n\nBrasaZa-1.1.0-full.nupkg does not match its SHA1 in RELEASES", shown.Content);
            Assert.False(notification.IsUpdating);
            Assert.False(Directory.Exists(Path.Combine(_root, "app-1.1.0")));
        }

        /// <summary>
        /// The Stable channel's check of downloaded packages (called here on the channel folder): a package without
        /// an Authenticode signature is refused and deleted.
        /// </summary>
        [Fact]
        public async Task SignatureCheckRefusesAnUnsignedPackage()
        {
            var package = Publish("1.1.0", "<p>Second</p>");
            using (var updateManager = new UpdateFactory(this).GetUpdater())
            {
                var releases = (await updateManager.CheckForUpdate()).ReleasesToApply;
                var signed = _updater.AreUpdatesValidlySigned(releases, UpdateChannelPath, out var badFiles);
                Assert.Equal((false, false), (signed, File.Exists(package)));
                Assert.Contains(badFiles, f => f.EndsWith("File appears to be unsigned."));
            }
        }
    }
}
