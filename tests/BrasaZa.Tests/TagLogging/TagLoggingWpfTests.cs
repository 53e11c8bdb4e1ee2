/*
 * Drives the tag logging settings page view model the way the Settings menu does: resolve it,
 * navigate to it, wait for its settings to load, then edit and save. A test dialog answers the
 * folder picker with a Logs folder under the test's settings root. The test checks that an invalid
 * prefix disables Save and shows one validation message, that saving publishes a collapse event
 * for the System showcase, and that a page opened again reads the saved values back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrasaZa.Infrastructure;
using BrasaZa.TagLogging.Wpf.ViewModels;
using BrasaZa.Tests.Configuration;
using BrasaZa.UI.Infrastructure.Events;
using BrasaZa.UI.Infrastructure.Interfaces;
using MahApps.Metro.Controls.Dialogs;
using Prism.Events;
using Unity;
using BrasaZa.Tests.DataSources;
using Xunit;

namespace BrasaZa.Tests.TagLogging
{
    public class TagLoggingWpfTests : IDisposable
    {
        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;

        /// <summary>A folder dialog where the user picks the given folder.</summary>
        public TagLoggingWpfTests()
        {
            _container = _paths.CreateContainer();
            // The page's folder command takes FilePath from this dialog, so SavePath becomes this
            // path.
            _container.RegisterInstance<IDialogs>(new TestDialogs { FilePath = Path.Combine(_paths.Root, "Logs") });
        }

        public void Dispose() => _paths.Dispose();

        /// <summary>The tag logging page as the Settings menu opens it.</summary>
        private TagLoggingConfigurationViewModel Page()
        {
            var page = _container.Resolve<TagLoggingConfigurationViewModel>();
            page.OnNavigatedTo(null);
            // Loading after navigation is asynchronous, so this polls for up to ten seconds until
            // the settings object appears.
            Assert.True(SpinWait.SpinUntil(() => page.TagLoggingConfiguration != null, TimeSpan.FromSeconds(10)));
            return page;
        }

        [Fact]
        public async Task SettingsSavedOnThePageAreReadBackAndAPrefixThatCannotNameAFileIsRefused()
        {
            var page = Page();
            page.TagLoggingConfiguration.EnableTagLogging = true;
            page.TagLoggingConfiguration.EnableUniqueTagLog = true;
            page.SelectFolderCommand.Execute();
            page.Prefix = "dock/bay";
            // The slash in "dock/bay" makes Save unavailable and produces exactly one error for
            // Prefix.
            Assert.False(page.SaveCommand.CanExecute());
            Assert.Equal("* Prefix can't contain any of these characters \"\\ / : * ? < > |\"", page.GetErrors(nameof(page.Prefix)).Cast<string>().Single());
            page.Prefix = "dock";
            Assert.True(page.SaveCommand.CanExecute());

            var saved = new TaskCompletionSource<ShowcaseType>(TaskCreationOptions.RunContinuationsAsynchronously);
            // RunContinuationsAsynchronously stops the awaiting test from resuming inside the
            // publisher's call. The filter accepts every showcase type, so the assertion below
            // decides which one is expected.
            _container.Resolve<IEventAggregator>().GetEvent<ConfigurationViewCollapseEvent>().Subscribe(t => saved.TrySetResult(t), ThreadOption.PublisherThread, true, t => true);
            page.SaveCommand.Execute();
            Assert.Equal(ShowcaseType.System, await saved.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            // Resolving the page again gives a fresh view model, so these values can only come
            // from the saved settings.
            var settings = Page().TagLoggingConfiguration;
            Assert.Equal((true, true, Path.Combine(_paths.Root, "Logs"), "dock"), (settings.EnableTagLogging, settings.EnableUniqueTagLog, settings.SavePath, settings.Prefix));
        }
    }
}
