using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Showcases.Wpf;
using BrasaZa.Showcases.Wpf.Interfaces;
using BrasaZa.Tests.Configuration;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf;
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.UIComponents;
using BrasaZa.WamMapper.Wpf.UIComponents.Enums;
using BrasaZa.WamMapper.Wpf.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using Prism.Commands;
using Prism.Regions;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using Xunit;
using static BrasaZa.Tests.OctaneSdk.SimulatedReaders;

namespace BrasaZa.Tests.WamMapper
{
    /// <summary>
    /// The WAM mapper with the module's own registrations. The mapping screen's view model holds a WPF
    /// DispatcherTimer and does not load on Linux (nor do the views the module registers once engineering
    /// features are enabled), so a run is driven here as that view model drives the map reader and the grid.
    /// </summary>
    public class WamMapperWpfTests : IDialogs, IDisposable
    {
        private class Page
        {
        }

        private const string Single = "E2801160600002054C5A1B1F";
        private const string Horizontal = "E2801160600002054C5A1B20";
        private const string Vertical = "E2801160600002054C5A1B21";
        private const string Shelf = "300833B2DDD9014000000001";
        private const string Stray = "300833B2DDD9014000000099";

        private readonly TestSettingsPaths _paths = new TestSettingsPaths();
        private readonly IUnityContainer _container;
        private readonly RegionManager _regions;
        private readonly List<string> _errors = new List<string>();
        private string _chosenFile;

        public WamMapperWpfTests()
        {
            _container = CreateContainer(_paths);
            _regions = new RegionManager(_container);
            _container.RegisterInstance<IRegionManager>(_regions).RegisterInstance<IDialogs>(this);
            _regions.Regions.Add(new SingleActiveRegion { Name = "ContentRegion" });
            _regions.Regions.Add(new SingleActiveRegion { Name = ShowcasesRegionNames.ShowcaseGuestRegion });
            // As ShowcasesModule registers the showcase registry the module is built with.
            _container.RegisterType<IShowcaseViewManager, ShowcaseViewManager>(new ContainerControlledLifetimeManager());
            _container.Resolve<WamMapperModule>().Initialize();
            _container.RegisterTypeForNavigation<Page>(ShowcasesViewNames.ShowcaseHostView);
            _container.RegisterTypeForNavigation<Page>("WamMapperView");
            Directory.CreateDirectory(_paths.Root);
        }

        public void Dispose() => _paths.Dispose();

        /// <summary>Rows of x, y, EPC, polarization (0 horizontal, 1 vertical) and tag model number.</summary>
        private string MapFile(params string[] rows)
        {
            var path = Path.Combine(_paths.Root, Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(path, rows);
            return path;
        }

        private string GoodMap() => MapFile("1,1," + Single + ",0,190", "2,1," + Horizontal + ",0,190", "2,1," + Vertical + ",1,190",
            "1,2," + Shelf + ",0,150");

        private GridSquare Square(string epc) =>
            _container.Resolve<IMapFileReader>().MapFileData.GridSquaresByEpc.Single(p => p.Key.ToString() == epc).Value;

        /// <summary>Browse and Cancel end by telling the OK button whether the map is valid.</summary>
        private static async Task Run(WamMapperConfigViewModel settings, DelegateCommand command)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler handler = (sender, e) => done.TrySetResult(true);
            settings.OkCommand.CanExecuteChanged += handler;
            command.Execute();
            await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
            settings.OkCommand.CanExecuteChanged -= handler;
        }

        [Fact]
        public async Task AChosenMapFileIsReadIntoTagPositionsAndOkGoesBackToTheMapToSaveIt()
        {
            // The module adds the screen to the showcase menu only once engineering features are enabled.
            Assert.Empty(_container.Resolve<IShowcaseViewManager>().ShowcaseViews);
            var settings = _container.Resolve<WamMapperConfigViewModel>();
            Assert.False(settings.OkCommand.CanExecute());
            _chosenFile = GoodMap();
            await Run(settings, settings.OpenBrowseCommand);

            Assert.True(settings.OkCommand.CanExecute());
            Assert.Equal(_chosenFile, settings.MapConfig.MapPath);
            // One tag type per model number, in number order, named by its number until renamed.
            Assert.Equal(new[] { "150", "190" }, settings.MapConfig.TagTypes.Select(t => t.TagModelName));
            var pallets = _container.Resolve<IMapFileReader>().MapFileData.UiComponentCollections[1];
            Assert.Equal("190", pallets.TagType.TagModelNumber);
            // Columns are x, rows y, from 1; two tags at one place share a square.
            Assert.Same(Square(Single), pallets.QuasiCanvas.Canvas[0][0]);
            Assert.Same(Square(Horizontal), pallets.QuasiCanvas.Canvas[1][0]);
            Assert.Same(Square(Horizontal), Square(Vertical));
            Assert.True(Square(Vertical).DoubleTagged);
            Assert.Equal(Polarization.Vertical, Square(Vertical).TagPolarizations.Single(p => p.Key.ToString() == Vertical).Value);

            settings.OkCommand.Execute();
            Assert.True(settings.MapConfig.SaveNeeded);
            Assert.IsType<Page>(_regions.Regions[ShowcasesRegionNames.ShowcaseGuestRegion].ActiveViews.Single());
        }

        [Fact]
        public async Task ABadMapFileIsRefusedAndCancelReturnsToTheSavedMap()
        {
            var settings = _container.Resolve<WamMapperConfigViewModel>();
            _chosenFile = GoodMap();
            await Run(settings, settings.OpenBrowseCommand);
            await settings.MapConfig.SaveFile();
            var saved = _chosenFile;

            // An EPC that is not whole 16-bit words.
            _chosenFile = MapFile("1,1," + Single + ",0,190", "2,1,E28011606,0,190");
            await Run(settings, settings.OpenBrowseCommand);
            Assert.Equal("That is a bad map file.", Assert.Single(_errors));
            Assert.False(settings.OkCommand.CanExecute());
            Assert.Empty(settings.MapConfig.TagTypes);

            await Run(settings, settings.CancelCommand);
            Assert.True(settings.OkCommand.CanExecute());
            Assert.Equal(saved, settings.MapConfig.MapPath);
            Assert.Equal(new[] { "150", "190" }, settings.MapConfig.TagTypes.Select(t => t.TagModelNumber));
        }

        [Fact]
        public async Task AMappingRunColoursTheSquaresOfTheTagsTheReaderReports()
        {
            var mapConfig = _container.Resolve<IMapConfigDecorator>();
            var grid = _container.Resolve<IUiComponentManager>();
            mapConfig.MapPath = GoodMap();
            await _container.Resolve<IMapFileReader>().ReadMapFile();
            // As the mapping screen does on arrival, then at the start of a run.
            await grid.ValidateTagTypes();
            grid.RefreshMap();
            grid.CleanGrid();
            // The single tag is seen on two antennas, one tag of the double tagged square on one, and a tag off the map.
            var address = Describe("{\"model\":\"SpeedwayR420\",\"tags\":[{\"epc\":\"" + Single + "\",\"antennas\":[1,2]},{\"epc\":\"" +
                Horizontal + "\",\"antennas\":[1]},{\"epc\":\"" + Stray + "\",\"antennas\":[1]}]}");
            var manager = _container.Resolve<IInventoryDataSourceManager>();
            await _container.Resolve<IDataSourceLifeTimeManager>().AddDataSource(address, "", Kind);
            var cycles = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            manager.TagReport += (sender, report) =>
            {
                grid.ProcessReport(report);
                if (Square(Horizontal).TotalTagReads >= 3) cycles.TrySetResult(true);
            };

            await manager.StartAsync();
            await cycles.Task.WaitAsync(TimeSpan.FromSeconds(5));
            await manager.StopAsync();
            // The screen's one-second timer.
            grid.ComputeHeatMap();

            Assert.Equal(Detection.FullyDetected, Square(Single).DetectionStatus);
            Assert.Equal(Detection.HalfDetected, Square(Horizontal).DetectionStatus);
            Assert.Equal(Detection.Undetected, Square(Shelf).DetectionStatus);
            Assert.Equal(Detection.OutsideMap, grid.AllComponents[0].QuasiCanvas.Canvas[0][0].DetectionStatus);
            Assert.Equal(1, grid.UnknownTagsCount);
            // Heat is a square's reads over the busiest square's: the single tag is read twice as often.
            Assert.Equal(1.0, Square(Single).TotalHeat);
            Assert.InRange(Square(Horizontal).TotalHeat, 0.3, 0.7);
            Assert.Equal(0.0, Square(Horizontal).VerticalHeat);
            var label = grid.AllComponents[1].DynamicLabel;
            Assert.Equal((2, Square(Single).TotalTagReads + Square(Horizontal).TotalTagReads), (label.ActiveUniqueTagReads, label.ActiveTotalTagReads));
        }

        [Fact]
        public async Task ReadsOfATagTypeThatIsNotDisplayedAreIgnored()
        {
            var mapConfig = _container.Resolve<IMapConfigDecorator>();
            var grid = _container.Resolve<IUiComponentManager>();
            mapConfig.MapPath = GoodMap();
            await _container.Resolve<IMapFileReader>().ReadMapFile();
            // Unticked in the settings grid.
            mapConfig.TagTypes.Single(t => t.TagModelNumber == "150").Display = false;
            await grid.ValidateTagTypes();
            grid.RefreshMap();
            Assert.Equal("190", grid.AllComponents.Single().TagType.TagModelNumber);

            var shelf = _container.Resolve<IMapFileReader>().MapFileData.GridSquaresByEpc.Keys.Single(e => e.ToString() == Shelf);
            grid.ProcessReport(new InventoryTagReport(DateTime.Now, shelf, null, -52.5, null, 1, 920.25, 30));
            Assert.Equal((0, 0), (Square(Shelf).TotalTagReads, grid.UnknownTagsCount));
        }

        public string OpenAndGetFilePath(string filter)
        {
            Assert.Equal("Floor Plan (*.csv)|*.csv", filter);
            return _chosenFile;
        }

        public IEnumerable<string> OpenAndGetFilePaths(string filter) => throw new NotSupportedException();

        public string OpenDialogAndGetSavePath(string defaultFileName, string filter) => throw new NotSupportedException();

        public string SelectFolder(string initialPath) => throw new NotSupportedException();

        public void ShowOkError(string message) => _errors.Add(message);

        public Task<MessageDialogResult> ShowMetroDialogAffirmativeAndNegativeAsync(object context, string title, string message,
            string affirmativeText, string negativeText) => throw new NotSupportedException();
    }
}
