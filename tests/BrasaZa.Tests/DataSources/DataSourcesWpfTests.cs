/*
 * Drives the add-reader form through Prism navigation in a region manager built on the container
 * from SimulatedReaders.CreateContainer, checking its hostname validation and that confirming adds
 * the reader, stores its settings and navigates back.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.DataSources.Wpf.ViewModels;
using BrasaZa.Tests.Configuration;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;

namespace BrasaZa.Tests.DataSources
{
    public class DataSourcesWpfTests : IDisposable
    {
        /// <summary>
        /// An empty class used only as the page navigated to first, so the form has a page to go
        /// back to.
        /// </summary>
        private class HomePage
        {
        }

        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        private readonly RegionManager _regions;

        public DataSourcesWpfTests()
        {
            _container = CreateContainer(_paths);
            _regions = new RegionManager(_container);
            // Registered in the container so anything the container builds, such as the navigated
            // form, can receive this region manager.
            _container.RegisterInstance<IRegionManager>(_regions);
            // A SingleActiveRegion keeps one active view, so ActiveViews.Single() below names the
            // current page.
            _regions.Regions.Add(new SingleActiveRegion { Name = "ContentRegion" });
        }

        public void Dispose() => _paths.Dispose();

        /// <summary>
        /// The add form, reached through navigation as the main menu reaches it, refuses a blank
        /// hostname, adds a described reader under its nickname and goes back to the page before.
        /// </summary>
        [Fact]
        public void AReaderIsAddedFromTheFormAndABlankHostnameIsRefused()
        {
            _container.RegisterTypeForNavigation<HomePage>("Home");
            _container.RegisterTypeForNavigation<AddDataSourceViewModel>("Add Data Source");
            _regions.RequestNavigate("ContentRegion", "Home");
            _regions.RequestNavigate("ContentRegion", "Add Data Source");
            var form = Assert.IsType<AddDataSourceViewModel>(_regions.Regions["ContentRegion"].ActiveViews.Single());
            Assert.Equal(Kind, form.SelectedDataSourceKind);

            form.Hostname = "   ";
            // A hostname of only spaces counts as blank: the command is disabled and one
            // validation error is recorded for Hostname.
            Assert.False(form.ConfirmCommand.CanExecute());
            Assert.Equal("A hostname is required.", form.GetErrors(nameof(form.Hostname)).Cast<string>().Single());

            form.Hostname = Describe("{\"model\":\"SpeedwayR420\",\"serialNumber\":\"SIM-ADD-1\"}");
            form.Nickname = "Dock door";
            Assert.True(form.ConfirmCommand.CanExecute());
            form.ConfirmCommand.Execute();

            var readers = _container.Resolve<IDataSourceLifeTimeManager>();
            // Confirming completes asynchronously, so the test polls for up to ten seconds until
            // the region shows HomePage again before inspecting the added reader.
            Assert.True(SpinWait.SpinUntil(() => _regions.Regions["ContentRegion"].ActiveViews.Single() is HomePage, TimeSpan.FromSeconds(10)));
            var reader = readers.DataSources.Single();
            Assert.Equal(("Dock door", "SIM-ADD-1"), (reader.Nickname, reader.UniqueId));
            Assert.True(File.Exists(Path.Combine(_paths.DataSourceSettingsLocation, "SIM-ADD-1", "DataSource.settings")));
        }
    }
}
