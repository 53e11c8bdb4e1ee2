/*
 * Runs the map showcase. A start request is approved only once a map file has been read. Starting
 * configures a tag logger, cleans the grid, resets the elapsed seconds and starts a one-second
 * timer. Each tag report goes to the component manager, and each tick adds a second and recomputes
 * the heat map. Navigating here loads the configuration and map on first visit. After a
 * configuration edit it revalidates tag types, refreshes the map, and saves only when the
 * selection is valid.
 */
using BrasaZa.Inventory;
using BrasaZa.Inventory.Interfaces;
using BrasaZa.Showcases.Wpf;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.WamMapper.Configuration.Interfaces;
using BrasaZa.WamMapper.Wpf.Interfaces;
using BrasaZa.WamMapper.Wpf.ViewModels.Interfaces;
using Prism.Events;
using Prism.Regions;
using System.Threading.Tasks;
using BrasaZa.DataSources;
using BrasaZa.Showcases.Events;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.WamMapper.Wpf.Properties;
using System;
using System.Windows.Threading;

namespace BrasaZa.WamMapper.Wpf.ViewModels
{
    public class WamMapperViewModel : BaseShowcaseViewModel<IInventoryDataSourceManager, IInventoryDataSource, InventoryTagReport>, IWamMapperViewModel
    {
        private bool _loadingVisibility;
        private int _timerLabel;
        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher thread, so ComputeHeatMap runs there.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        private readonly IMapConfigDecorator _mapConfig;
        private readonly IMapFileReader _mapFileReader;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITagLogManager _tagLogManager;

        public WamMapperViewModel(IInventoryDataSourceManager inventoryDataSourceManager, IEventAggregator eventAggregator,
            IRegionManager regionManager, IUiComponentManager uiComponentManager, IMapConfigDecorator mapConfig,
            IMapFileReader mapFileReader, IDispatcherWrapper dispatcherWrapper, ITagLogManager tagLogManager) : base(inventoryDataSourceManager, eventAggregator, regionManager, dispatcherWrapper, tagLogManager)
        {
            _eventAggregator = eventAggregator;
            _mapConfig = mapConfig;
            _mapFileReader = mapFileReader;
            _tagLogManager = tagLogManager;

            _timer.Tick += OnTimerTick;
            _timer.Interval = TimeSpan.FromSeconds(1);

            // The overlay stays visible until OnNavigatedTo finishes loading.
            LoadingVisibility = true;

            UiComponentManager = uiComponentManager;

            eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Subscribe(ShowcaseStartRequested);
        }

        private void ShowcaseStartRequested()
        {
            // Only the active showcase, as flagged by the base class, answers, so an inactive one
            // neither approves nor denies.
            if (_isActiveShowcase)
            {
                // MapFileData stays null until a map has been read.
                if (_mapFileReader.MapFileData != null)
                {
                    _eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Publish();
                }
                else
                {
                    _eventAggregator.GetEvent<ShowcaseStartDeniedEvent>().Publish("You must load a map file before starting a WamMapper run");
                }
            }
        }

        public bool LoadingVisibility
        {
            get => _loadingVisibility;
            set => SetProperty(ref _loadingVisibility, value);
        }

        public int TimeCount
        {
            get => _timerLabel;
            set => SetProperty(ref _timerLabel, value);
        }

        public IUiComponentManager UiComponentManager { get; set; }

        protected override async Task StartAsync()
        {
            // Awaited first, so the logger is configured before the base start runs.
            await _tagLogManager.GetConfiguredLogger(DateTime.Now);

            await base.StartAsync();
            // The grid is cleared and the seconds reset after the base start, just before the
            // timer begins counting.
            UiComponentManager.CleanGrid();
            TimeCount = 0;
            _timer.Start();
            _eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Publish();
        }

        protected override async Task StopAsync()
        {
            await base.StopAsync();
            // The timer stops after the base stop, and the finished event is published last.
            _timer.Stop();
            _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
        }

        protected override string ShowcaseName => Resources.WamMapperShowcaseName;

        /// <summary>
        /// Reader events are ignored; only tag reports matter here.
        /// </summary>
        protected override void ReaderEventReceived(ReaderEvent readerEvent)
        { }

        protected override void TagReceivedReport(InventoryTagReport tagReport)
        {
            UiComponentManager.ProcessReport(tagReport);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            TimeCount++;
            // Heat is recomputed once per second rather than on every report.
            UiComponentManager.ComputeHeatMap();
        }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // The first visit loads the stored configuration and, if its file exists and reads as
            // valid, validates tag types before drawing the map.
            if (!_mapConfig.FileLoaded)
            {
                await _mapConfig.LoadFile();

                if (_mapConfig.MapFileExists)
                {
                    await _mapFileReader.ReadMapFile();
                    if (_mapFileReader.ValidMap)
                    {
                        await UiComponentManager.ValidateTagTypes();
                        UiComponentManager.RefreshMap();
                    }
                }
            }

            // Set by the config view's OK. The map is rebuilt, but the configuration is saved only
            // when the tag-type selection is valid.
            if (_mapConfig.SaveNeeded)
            {
                LoadingVisibility = true;
                await UiComponentManager.ValidateTagTypes();
                UiComponentManager.RefreshMap();
                if (UiComponentManager.ValidTagTypeSelection)
                {
                    await _mapConfig.SaveFile();
                }

            }
            // Reached on every path, so the overlay is hidden whatever was loaded.
            LoadingVisibility = false;

        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance on every navigation to the view.
            return true;
        }
    }
}
