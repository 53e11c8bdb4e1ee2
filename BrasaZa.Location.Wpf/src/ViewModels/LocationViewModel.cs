/*
 * Runs the location showcase screen: it loads LocationSettings, draws readers, a rotated
 * floor-plan background and keep-out rectangles on a chart whose collections it exposes for
 * binding, and hands chart series and incoming tag reports to a TagProcessor. Prism
 * event-aggregator messages tie start, stop, window maximizing and reader-list changes to the rest
 * of the shell. Drawing happens in InitializeVisuals, which runs after settings load in
 * OnNavigatedTo, after the view's first render and on EnabledReadersChangedEvent. It only draws
 * once all three inputs exist: Settings, a completed first render and the view-assigned XAxis and
 * YAxis. The view supplies callbacks and axes and reports mouse, range and size changes through
 * the On... methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Views.ViewMap;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Impinj.Location.Algorithms.Interfaces;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Location.Interfaces;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Showcases;
using BrasaZa.Showcases.Events;
using BrasaZa.Showcases.Wpf;
using BrasaZa.Toi.Interfaces;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.UI.Infrastructure.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using Semver;
using BrasaZa.Location.Wpf.ViewModels;
using Impinj.Location.Algorithms.Helpers;
using Impinj.OctaneSdk;

namespace BrasaZa.Location.Wpf.ViewModels
{
    /// <summary>
    /// Works both as the bindable view model and as the ILocationView handed to its own
    /// TagProcessor, so the processor can call back into this object.
    /// </summary>
    public class LocationViewModel : BaseShowcaseViewModel<ILocationDataSourceManager, ILocationDataSource, LocationTagReport>,
                                     ILocationViewModel, ILocationView
    {
        /// <summary>
        /// Default Y range, in cm, applied after chart setup; SetMapBackgroundCoordinates widens it
        /// when a floor plan reaches past ±600.
        /// </summary>
        private const double DefaultMinZoomXYVal = -600;
        private const double DefaultMaxZoomXYVal = 600;
        /// <summary>
        /// ScaleReaders stops resizing reader icons once the visible Y span exceeds this many
        /// centimetres, so the icons keep their last size when zoomed out further.
        /// </summary>
        private const double ScaleReaderZoomOutLimit = 4000; //cm

        /// <summary>
        /// These limits are replaced by ±1400 in OnViewInitialRender before InitializeChart passes
        /// them to the tag processor.
        /// </summary>
        private double _minX = -100000;  //has to be very large so cannot be changed in view
        private double _maxX = 100000;
        private double _minY = -100000;
        private double _maxY = 100000;
        /// <summary>
        /// Current default zoom bounds; they start at the constants and are changed only by
        /// background placement.
        /// </summary>
        private double _defaultMinZoomXY = DefaultMinZoomXYVal;
        private double _defaultMaxZoomXY = DefaultMaxZoomXYVal;
        /// <summary>
        /// Cursor position text shown in the view, already converted to the current display unit
        /// and formatted.
        /// </summary>
        private string _xValue = "0.00";
        private string _yValue = "0.00";

        private readonly IEventAggregator _eventAggregator;
        private readonly ISettingsManager _settingsManager;
        private readonly ILocationDataSourceManager _locationDataSourceManager;
        private readonly IEnabledTagOfInterestManager _enabledTagOfInterestManager;
        private readonly ITagLogManager _tagLogManager;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly ITOIFileSummaryProcess _toiFileSummaryInfo;
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Created in the constructor; owns tag plotting, keep-out area data and reader
        /// diagnostics, and receives every tag report this class gets.
        /// </summary>
        private readonly IProcessTag _tagProcessor;

        /// <summary>
        /// Counts only the data sources that SetReaders actually drew.
        /// </summary>
        private int _numberOfReaders;

        private string _backgroundImage;

        private bool _isDarkTheme;

        /// <summary>
        /// Annotations are graphic objects that can be added to annotations.
        /// Annotation types: AnnoPolyLineSeries, AnnoPolygon, AnnoMarker and AnnoText.
        /// </summary>
        private AnnotationXYCollection _annotations;

        /// <summary>
        /// Reader annotations on the pointcloud chart.
        /// </summary>
        public List<AnnotationXY> ReaderAnnotations { get; private set; } = new List<AnnotationXY>();

        /// <summary>
        /// Keep out area annotations on the pointcloud chart.
        /// </summary>
        private readonly List<AnnotationXY> _keepOutAreaAnnotations = new List<AnnotationXY>();

        /// <summary>
        /// Series of the regular point chart.
        /// </summary>
        private FreeformPointLineSeriesCollection _seriesCollection;

        /// <summary>
        /// Series of the heatmap.
        /// </summary>
        private IntensityGridSeriesCollection _heatSeriesCollection;

        /// <summary>
        /// Map of the pointcloud chart. It displays the floor plan.
        /// </summary>
        private Map _maps;

        /// <summary>
        /// Location settings.
        /// </summary>
        private LocationSettings _settings;

        /// <summary>
        /// Mirrors the showcase state from ShowcaseStartFinishedEvent and
        /// ShowcaseStopFinishedEvent, and gates the Start and Stop commands.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// True when at least one enabled data source is a location source with reader settings.
        /// </summary>
        private bool _isEnabledReaderPresent;
        /// <summary>
        /// Set by the view's first render and cleared on navigating away; until it is true,
        /// InitializeVisuals and ScaleReaders draw nothing.
        /// </summary>
        private bool _isInitialRenderComplete;
        /// <summary>
        /// Side length of a reader icon in chart units (cm); halved as an unsigned integer, giving
        /// 50, when converted to screen pixels.
        /// </summary>
        private const uint ReaderXYValue = 100; //in cm

        /// <summary>
        /// Path of the floor-plan file currently shown; SetBackground compares it with
        /// Settings.FloorPlanFile to tell whether the image must be reloaded.
        /// </summary>
        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set
            {
                _backgroundImage = value;
                RaisePropertyChanged(nameof(BackgroundImage));
            }
        }

        /// <summary>
        /// The private setter raises no change notification, so bindings to this value are not
        /// refreshed when SetReaders recounts.
        /// </summary>
        public int NumberOfReaders
        {
            get { return _numberOfReaders; }
            private set { _numberOfReaders = value; }
        }

        public double MinX
        {
            get { return _minX; }
            set
            {
                _minX = value;
                RaisePropertyChanged(nameof(MinX));
            }
        }

        public double DefaultMinZoomXY
        {
            get { return _defaultMinZoomXY; }
            set
            {
                _defaultMinZoomXY = value;
                RaisePropertyChanged(nameof(DefaultMinZoomXY));
            }
        }

        public double DefaultMaxZoomXY
        {
            get { return _defaultMaxZoomXY; }
            set
            {
                _defaultMaxZoomXY = value;
                RaisePropertyChanged(nameof(DefaultMaxZoomXY));
            }
        }

        public double MaxX
        {
            get { return _maxX; }
            set
            {
                _maxX = value;
                RaisePropertyChanged(nameof(MaxX));
            }
        }

        public double MinY
        {
            get { return _minY; }
            set
            {
                _minY = value;
                RaisePropertyChanged(nameof(MinY));
            }
        }

        public double MaxY
        {
            get { return _maxY; }
            set
            {
                _maxY = value;
                RaisePropertyChanged(nameof(MaxY));
            }
        }

        /// <summary>
        /// Set from Settings.BlackBackground each time InitializeVisuals runs.
        /// </summary>
        public bool IsDarkTheme
        {
            get { return _isDarkTheme; }
            set
            {
                _isDarkTheme = value;
                RaisePropertyChanged(nameof(IsDarkTheme));
            }
        }

        /// <summary>
        /// Used as the text colour of reader tooltips created after it is set; existing reader
        /// annotations keep their colour.
        /// </summary>
        public Color ThemeForeColor { get; set; }

        public DelegateCommand MaximizeScreenCommand { get; set; }

        public DelegateCommand MinimizeScreenCommand { get; set; }

        public DelegateCommand StartCommand { get; set; }

        public DelegateCommand StopCommand { get; set; }

        public DelegateCommand KeepOutAreaCommand { get; set; }

        public InteractionRequest<IConfirmation> DisplayTOISummaryRequest { get; set; }

        /// <summary>
        /// Supplied by the view; InitializeVisuals calls it without a null check once rendering is
        /// ready, so the view must assign it before its first render.
        /// </summary>
        public Action InitializeView { get; set; }

        public Action UIBeginUpdate { get; set; }

        public Action UIEndUpdate { get; set; }

        public Action UpdateLayout { get; set; }

        /// <summary>
        /// Supplied by the view; true hooks mouse events to a reader annotation and false unhooks
        /// them, and ClearReaders unhooks before removing each annotation.
        /// </summary>
        public Action<bool, AnnotationXY> SetResetReaderEvents { get; set; }

        /// <summary>
        /// Image stretched over every reader annotation created by AddReaders.
        /// </summary>
        public BitmapFrame XarrayBitmapFrame { get; set; }
        
        public AnnotationXYCollection Annotations
        {
            get { return _annotations; }
            set
            {
                _annotations = value;
                RaisePropertyChanged(nameof(Annotations));
            }
        }

        public FreeformPointLineSeriesCollection SeriesCollection
        {
            get { return _seriesCollection; }
            set
            {
                _seriesCollection = value;
                RaisePropertyChanged(nameof(SeriesCollection));
            }
        }

        public IntensityGridSeriesCollection HeatSeriesCollection
        {
            get { return _heatSeriesCollection; }
            set
            {
                _heatSeriesCollection = value;
                RaisePropertyChanged(nameof(HeatSeriesCollection));
            }
        }

        public Map Maps
        {
            get { return _maps; }
            set
            {
                _maps = value;
                RaisePropertyChanged(nameof(Maps));
            }
        }

        /// <summary>
        /// Null until OnNavigatedTo finishes loading; most drawing code returns early or reports
        /// false while it is null.
        /// </summary>
        public LocationSettings Settings
        {
            get { return _settings; }
            set
            {
                this.SetProperty(ref _settings, value);
            }
        }

        /// <summary>
        /// Getter answers false while Settings is null, but the setter writes to Settings directly,
        /// so it may only be set after loading. Every reader annotation binds its Visible to this
        /// property, so one change shows or hides all readers.
        /// </summary>
        public bool IsReaderVisible
        {
            get { return Settings != null && Settings.VisibleReaders; }
            set
            {
                Settings.VisibleReaders = value;
                SaveSettings(nameof(IsReaderVisible));
                RaisePropertyChanged(nameof(IsReaderVisible));
            }
        }

        public bool IsGridVisible
        {
            get { return Settings != null && Settings.VisibleGridLines; }
            set
            {
                Settings.VisibleGridLines = value;
                SaveSettings(nameof(IsGridVisible));
                RaisePropertyChanged(nameof(IsGridVisible));
            }
        }

        public bool IsEnableKeepOutAreas
        {
            get { return Settings != null && Settings.IsEnableKeepOutAreas; }
            set
            {
                Settings.IsEnableKeepOutAreas = value;
                SaveSettings(nameof(IsEnableKeepOutAreas));
                RaisePropertyChanged(nameof(IsEnableKeepOutAreas));
            }
        }

        public bool IsVisibleKeepOutAreas
        {
            get { return Settings != null && Settings.IsVisibleKeepOutAreas; }
            set
            {
                Settings.IsVisibleKeepOutAreas = value;
                SaveSettings(nameof(IsVisibleKeepOutAreas));
                RaisePropertyChanged(nameof(IsVisibleKeepOutAreas));
            }
        }

        /// <summary>
        /// Derived from MaximizeWindow; it has no setter and is refreshed only by the change
        /// notification that SaveSettings raises.
        /// </summary>
        public bool IsWindowMinimized
        {
            get { return Settings != null && !Settings.MaximizeWindow; }
        }

        /// <summary>
        /// Start and Stop commands read IsRunning in their can-execute checks, so both are
        /// re-queried after each change.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                SetProperty(ref _isRunning, value);
                StartCommand?.RaiseCanExecuteChanged();
                StopCommand?.RaiseCanExecuteChanged();
            }
        }

        public bool IsEnabledReaderPresent
        {
            get { return _isEnabledReaderPresent; }
            set
            {
                SetProperty(ref _isEnabledReaderPresent, value);
            }
        }

        /// <summary>
        /// Changed by MaximizeWindowEvent. Each SaveSettings call raises the named change and
        /// writes Settings again, so one assignment saves twice and refreshes both maximized and
        /// minimized bindings.
        /// </summary>
        public bool IsWindowMaximized
        {
            get { return Settings != null && Settings.MaximizeWindow; }
            set
            {
                // A null Settings means nothing is loaded yet, and the value is dropped.
                if (Settings == null) return;       //don't save state when constructing the form, invoked by default ctor
                Settings.MaximizeWindow = value;
                SaveSettings(nameof(IsWindowMaximized));
                SaveSettings(nameof(IsWindowMinimized));
            }
        }

        /// <summary>
        /// Text bound to the cursor X readout; set by OnMouseClick and OnMouseMove.
        /// </summary>
        public string XValue
        {
            get { return _xValue; }
            set
            {
                _xValue = value;
                RaisePropertyChanged(nameof(XValue));
            }
        }

        public string YValue
        {
            get { return _yValue; }
            set
            {
                _yValue = value;
                RaisePropertyChanged(nameof(YValue));
            }
        }

        public ViewXY XYView { get; set; }

        public AxisX XAxis { get; set; }

        public AxisY YAxis { get; set; }

        /// <summary>
        /// Overwritten for each location reader in SetReaders, so it ends up holding the update
        /// interval of the last reader drawn; it is then passed to the tag processor on start.
        /// </summary>
        public double MinReaderUpdateInterval { get; private set; }

        private string _displayUnit = "cm";

        public string DisplayUnit
        {
            get { return _displayUnit; }
            set
            {
                _displayUnit = value;
                RaisePropertyChanged(nameof(DisplayUnit));
            }
        }
        /// <summary>
        /// Exposed so other code can reach the processor that holds tag and keep-out state.
        /// </summary>
        public IProcessTag TagProcessor => _tagProcessor;

        /// <summary>
        /// Subscribes to shell events and builds the commands and tag processor; no drawing happens
        /// here because Settings and the view are not yet available.
        /// </summary>
        public LocationViewModel(ILocationDataSourceManager dataSourceManager,
                                 IEventAggregator eventAggregator, IRegionManager regionManager,
                                 IDispatcherWrapper dispatcherWrapper, ISettingsManager settingsManager,
                                 IEnabledTagOfInterestManager enabledTagOfInterestManager, ITagLogManager tagLogManager,
                                 ITOIFileSummaryProcess toiFileSummaryInfo)
            : base(dataSourceManager, eventAggregator, regionManager, dispatcherWrapper, tagLogManager)
        {
            // Base-class flag, set before any subscription.
            _invokeOnUIThread = false;
            //for simplicity make the view model responsible for controlling showcase-specific events
            //    (settings and tag data) and not the base abstract class for all showcases.
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _settingsManager = settingsManager;
            // A change in the enabled reader set re-runs the whole visual setup, which redraws
            // readers from the current data sources.
            _eventAggregator.GetEvent<EnabledReadersChangedEvent>().Subscribe(InitializeVisuals);

            _dispatcherWrapper = dispatcherWrapper;
            _enabledTagOfInterestManager = enabledTagOfInterestManager;
            _locationDataSourceManager = dataSourceManager;
            _tagLogManager = tagLogManager;
            _toiFileSummaryInfo = toiFileSummaryInfo;

            // Start requests from any showcase arrive here; only the active one approves them.
            _eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Subscribe(ShowcaseStartRequested);
            // The stop and start completion events are the only places outside StartAsync's own
            // flow that change IsRunning.
            _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Subscribe(() => { IsRunning = false; });
            _eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Subscribe(() => { IsRunning = true; });
            // Receiving this event writes the flag into Settings and saves it through
            // IsWindowMaximized.
            _eventAggregator.GetEvent<MaximizeWindowEvent>().Subscribe((bool isWindowMaximized) => { IsWindowMaximized = isWindowMaximized; });

            MaximizeScreenCommand = new DelegateCommand(ToggleMaximumScreenSize);
            MinimizeScreenCommand = new DelegateCommand(ToggleMinimumScreenSize);
            // Start is enabled only while not running and Stop only while running; IsRunning's
            // setter refreshes both.
            StartCommand = new DelegateCommand(Start, () => !IsRunning);
            StopCommand = new DelegateCommand(Stop, () => IsRunning);
            KeepOutAreaCommand = new DelegateCommand(KeepOutArea);
            DisplayTOISummaryRequest = new InteractionRequest<IConfirmation>();
            // Passes this view model as the view the processor reports back to.
            _tagProcessor = new TagProcessor(_eventAggregator,_dispatcherWrapper,_enabledTagOfInterestManager,_locationDataSourceManager, _toiFileSummaryInfo, _tagLogManager, this);
        }

        /// <summary>
        /// Reloads keep-out areas from Settings and redraws them, replacing the current rectangles.
        /// </summary>
        private void KeepOutArea()
        {
            InitializeKeepOutAreas();
        }

        /// <summary>
        /// Answers the start request with an approval event when this showcase is the active one;
        /// otherwise it stays silent.
        /// </summary>
        private void ShowcaseStartRequested()
        {
            if (_isActiveShowcase)
            {
                _eventAggregator.GetEvent<ShowcaseStartApprovedEvent>().Publish();
            }
        }

        /// <summary>
        /// Read straight from the tag processor each time it is accessed.
        /// </summary>
        public int TotalNoOfTags
        {
            get { return _tagProcessor.TotalNoOfTags; }
        }

        public void GetEpcReportedLocation(string epc, IReader reader, ref int locationXCm, ref int locationYCm)
        {
            _tagProcessor.GetEpcReportedLocation(epc, reader, ref locationXCm, ref locationYCm);
        }

        public void GetEpcComputedLocation(string epc, ref int locationXCm, ref int locationYCm)
        {
            _tagProcessor.GetEpcComputedLocation(epc, ref locationXCm, ref locationYCm);
        }

        /// <summary>
        /// A click switches the display unit first and then converts the clicked chart point, so
        /// the readout immediately shows the same point in the new unit.
        /// </summary>
        public void OnMouseClick(Point point)
        {
            var x = point.X;
            var y = point.Y;

            PositionDisplayUnitHelper.SwicthDisplayPositionUnit();

            PositionDisplayUnitHelper.GetPositionInCurrentUnit(ref x, ref y);

            DisplayUnit = PositionDisplayUnitHelper.DisplayUnit;
            // "N" formats with group separators and two decimals in the current culture, e.g.
            // 1234.5 becomes "1,234.50" in en-US.
            XValue = x.ToString("N");  
            YValue = y.ToString("N");  
        }

        /// <summary>
        /// Converts without switching units, so moving the mouse keeps the unit chosen by the last
        /// click.
        /// </summary>
        public void OnMouseMove(double x, double y)
        {
            PositionDisplayUnitHelper.GetPositionInCurrentUnit(ref x, ref y);
            
            XValue = x.ToString("N");
            YValue = y.ToString("N");
        }

        //executed at the end of the initial render
        public void OnViewInitialRender()
        {
            // Sets the working axis limits to ±1400 cm before InitializeVisuals, so
            // InitializeChart passes these values, not the ±100000 field defaults, to the tag
            // processor.
            MinX = -1400;
            MaxX = 1400;
            MinY = -1400;
            MaxY = 1400;

            _isInitialRenderComplete = true;
            InitializeVisuals();
        }

        /// <summary>
        /// The processor reacts to the new range first, then reader icons are resized to the new
        /// scale.
        /// </summary>
        public void OnRangeChanged()
        {
            _tagProcessor.OnRangeChanged();
            ScaleReaders();
        }

        public void OnSizeChanged()
        {
            ScaleReaders();
        }

        /// <summary>
        /// Reader icons are sized in screen pixels, so they must be recalculated whenever the axis
        /// range or control size changes. It needs Settings and YAxis, returns when zoomed out past
        /// ScaleReaderZoomOutLimit, and does nothing before the first render.
        /// </summary>
        private void ScaleReaders()
        {
            if (Settings == null || Math.Abs(YAxis.Maximum - YAxis.Minimum) > ScaleReaderZoomOutLimit) return;

            if (_isInitialRenderComplete)
            {
                float readerXCoord = (float)ReaderXYValue;
                float readerYCoord = (float)ReaderXYValue;
                GetScaledReaderCoordinates(ref readerXCoord, ref readerYCoord);
                foreach (var annotation in ReaderAnnotations)
                {
                    annotation.SizeScreenCoords.SetValues(readerXCoord, readerXCoord);
                }
            }
        }

        /// <summary>
        /// Converts a ReaderXYValue-wide span centred on the floor-plan origin into screen pixels
        /// on each axis. For example, 2800 cm across 1400 px gives 0.5 px per cm, so 100 cm yields
        /// 50 px.
        /// </summary>
        private void GetScaledReaderCoordinates(ref float width, ref float height)
        {
            //method to get the size of reader to be drawn
            width = XAxis.ValueToCoord(Settings.FloorPlanXCentimeter + ReaderXYValue / 2, false) - XAxis.ValueToCoord(Settings.FloorPlanXCentimeter - ReaderXYValue / 2, false);
            // The Y terms are subtracted in the reverse order from the X terms, matching a screen
            // Y coordinate that grows downward.
            height = YAxis.ValueToCoord(Settings.FloorPlanYCentimeter - ReaderXYValue / 2, false) - YAxis.ValueToCoord(Settings.FloorPlanYCentimeter + ReaderXYValue / 2, false);
        }

        protected override string ShowcaseName => Properties.Resources.Location_ShowcaseName;

        /// <summary>
        /// Shared by navigation, first render and reader-change events. It always refreshes the
        /// theme and toggle bindings when Settings exists, but rebuilds chart content only when the
        /// view has rendered and assigned both axes.
        /// </summary>
        private void InitializeVisuals()
        {
            if (Settings == null)
            {
                return;
            }

            IsDarkTheme = Settings.BlackBackground;

            // These getters read Settings, so their bindings must be refreshed after Settings is
            // replaced.
            RaisePropertyChanged(nameof(IsGridVisible));
            RaisePropertyChanged(nameof(IsEnableKeepOutAreas));
            RaisePropertyChanged(nameof(IsVisibleKeepOutAreas));
            RaisePropertyChanged(nameof(IsReaderVisible));

            if (_isInitialRenderComplete && XAxis != null && YAxis != null)
            {
                // The order matters. The view applies chart settings first, then the background
                // may widen the default zoom, the chart collections are created once, and the
                // processor gets the settings. The Y range is then set from the possibly widened
                // defaults, and readers and keep-out areas, which need Annotations, come last.
                InitializeView(); //apply chart settings to the viewWPF
                SetBackground();
                InitializeChart();
                _tagProcessor.OnSettingsChanged(Settings);
                YAxis.SetRange(DefaultMinZoomXY, DefaultMaxZoomXY);
                SetReaders();
                InitializeKeepOutAreas();
            }
        }

        /// <summary>
        /// Rebuilds all reader annotations from the enabled data sources, so it can run repeatedly
        /// without leaving duplicates.
        /// </summary>
        private void SetReaders()
        {
            ClearReaders();
            Log($"SetReaders, Readers[{NumberOfReaders}]");
            // Resets the count after logging the previous one; only location sources with reader
            // settings increment it.
            NumberOfReaders = 0;

            foreach (var dataSourceBase in _locationDataSourceManager.EnabledDataSources)
            {
                // Other data source types are skipped silently; they neither draw a reader nor
                // count.
                if (dataSourceBase is ILocationDataSource<Settings> dataSource)
                {
                    var readerSettings = dataSource.Configuration.Content;
                    // The nickname is preferred as tooltip title, and the display name is used
                    // when it is null.
                    var readerNickName = dataSource.Nickname ?? dataSource.DisplayName;
                    MinReaderUpdateInterval = readerSettings.SpatialConfig.Location.UpdateIntervalSeconds;
                    AddReaders(readerSettings.SpatialConfig.Placement.OrientationDegrees,
                        readerSettings.SpatialConfig.Placement.FacilityXLocationCm,
                        readerSettings.SpatialConfig.Placement.FacilityYLocationCm,
                        ref readerNickName, dataSourceBase);
                    NumberOfReaders++;
                }
            }

            // Checked over all enabled sources, independent of how many were drawn above.
            IsEnabledReaderPresent = _locationDataSourceManager.EnabledDataSources.Any(d => d is ILocationDataSource<Settings>);
        }

        /// <summary>
        /// Runs once per view model instance: Annotations is never reset to null in this class, so
        /// later calls keep the existing collections and processor setup.
        /// </summary>
        private void InitializeChart()
        {
            if (Annotations != null)
            {
                //Already initialized
                return;
            }

            Annotations = new AnnotationXYCollection();

            SeriesCollection = new FreeformPointLineSeriesCollection();
            HeatSeriesCollection = new IntensityGridSeriesCollection();
            // The tag processor receives the chart bounds and both series collections it will draw
            // tags into.
            _tagProcessor.Init(_minX, _maxX, _minY, _maxY, SeriesCollection, HeatSeriesCollection);
        }

        /// <summary>
        /// Manages a single map background in slot 0. It loads or replaces the floor-plan image
        /// when the configured file changes, removes it when the floor plan is disabled or has no
        /// file, and otherwise only re-places and re-rotates the existing image. It returns at once
        /// if the view has not assigned Maps.
        /// </summary>
        private void SetBackground()
        {
            if (Maps == null)
            {
                //Not initialized, skipping
                return;
            }

            // A file that differs from the one on screen means the image must be reloaded from
            // disk.
            bool isNewBackground = BackgroundImage != Settings.FloorPlanFile;
            
            // An enabled floor plan with a new non-empty file is recorded as the current
            // background and then loaded below.
            if ((Settings.EnableFloorPlan && !string.IsNullOrEmpty(Settings.FloorPlanFile)) && (isNewBackground == true))
            {
                // A later call with the same file falls through to the re-place and re-rotate
                // path.
                BackgroundImage = Settings.FloorPlanFile;
            }
            else if (!Settings.EnableFloorPlan || (isNewBackground == true) || string.IsNullOrEmpty(Settings.FloorPlanFile))
            {
                // Reached when the floor plan is disabled, its file is empty, or a new file
                // arrived without the enabled-and-non-empty conditions. Removing the background
                // also restores the default ±600 zoom that it may have widened.
                if (Maps.Backgrounds.Count > 0)
                {
                    //Remove the background set already unless it's an empty
                    Maps.Backgrounds.RemoveAndDispose(0);
                    Maps.Backgrounds.Clear();

                    DefaultMinZoomXY = DefaultMinZoomXYVal;
                    DefaultMaxZoomXY = DefaultMaxZoomXYVal;
                }
                return;
            }

            // An existing background is reused, so a second background is never added.
            if (Maps.Backgrounds.Count > 0)
            {
                // The raw file is loaded before placement so that SetMapBackgroundCoordinates sees
                // a non-null image.
                if(isNewBackground == true)
                {
                    // Create instance of BitmapFrame for Image
                    var uri = new Uri(BackgroundImage);
                    var newBitmap1 = BitmapFrame.Create(uri);
                    Maps.Backgrounds[0].Image = newBitmap1;
                }
                // Placement runs on the unrotated image; pixel sizes matter only when the
                // floor-plan width or height setting is zero.
                Maps.Backgrounds[0].Visible = SetMapBackgroundCoordinates(Maps.Backgrounds[0]);
                // The current image is passed in so it stays if rotation fails.
                Maps.Backgrounds[0].Image = GetMapBackgroundImage(Maps.Backgrounds[0].Image);
                return;
            }

            // First use: the background is built from the rotated image, placed, and the map is
            // set up.
            MapBackground mapBackground = new MapBackground(_maps);
            mapBackground.Image = GetMapBackgroundImage();
            mapBackground.Visible = SetMapBackgroundCoordinates(mapBackground);

            Maps.Backgrounds.Add(mapBackground);

            // Land fill and all map layers are hidden so that only the floor-plan background
            // shows; any failure while loading the map file is swallowed.
            Maps.LandOptions.FillVisible = false;
            // The map file is looked up next to this assembly.
            var path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(this.GetType()).Location);
            Maps.Path = path;
            try
            {
                Maps.FileName = "\\WorldMid.md";
                foreach (MapLayer layer in Maps.Layers)
                {
                    layer.Visible = false;
                }
            }
            catch (Exception)
            {
                //Ignoring
            }
        }

        /// <summary>
        /// Extends the background image such that points outside the original image are contained.
        /// E.g. if an occupancy grid is rotated there will exist empty space not containing an
        /// image. This is instead extended.
        /// </summary>
        private BitmapFrame GetMapBackgroundImage(BitmapFrame bitmap = null)
        {
            // Draws the floor plan rotated by FloorPlanRotationDegrees into a new bitmap sized to
            // the rotated image's bounding box. It returns it as a PNG-backed BitmapFrame. Any
            // exception returns the bitmap argument unchanged, which is null when none was passed.
            try
            {
                // Extend the background image such that empty space is filled with background image data
                System.Drawing.Image base_img = System.Drawing.Image.FromFile(BackgroundImage);
                double base_img_width_d = base_img.Width;
                double base_img_height_d = base_img.Height;

                // The angle is negated and, when negative, raised by whole turns. For example, 30°
                // becomes −π/6 and then 11π/6, about 5.76 rad.
                double theta = (Settings.FloorPlanRotationDegrees) * Math.PI / 180 * (-1);
                // Keep theta within [0, 2pi]
                while (theta < 0)
                    theta += 2 * Math.PI;
                double dWidth, dHeight, dOWidth, dOHeight;
                // Both branches compute the same bounding box, w·|cos| + h·|sin| by w·|sin| +
                // h·|cos|, with the four terms named differently per quadrant group; the names are
                // reused to place the corners below.
                if ((0 <= theta && theta < Math.PI / 2) || (Math.PI <= theta && theta < 3 * Math.PI / 2))
                {// 0 <= theta < 90 or 180 <= theta < 270
                   // w*cos + h*sin, w*sin + h*cos 
                    dWidth = Math.Abs(Math.Cos(theta) * base_img_width_d);
                    dHeight = Math.Abs(Math.Sin(theta) * base_img_width_d);
                    dOWidth = Math.Abs(Math.Cos(theta) * base_img_height_d);
                    dOHeight = Math.Abs(Math.Sin(theta) * base_img_height_d);
                }
                else
                {
                // 90 <= theta < 180 or 270 <= theta < 360
                   // h*sin + w*cos, h*cos + w*sin
                    dWidth = Math.Abs(Math.Sin(theta) * base_img_height_d);
                    dHeight = Math.Abs(Math.Cos(theta) * base_img_height_d);
                    dOWidth = Math.Abs(Math.Sin(theta) * base_img_width_d);
                    dOHeight = Math.Abs(Math.Cos(theta) * base_img_width_d);
                }

                // Worked example for a 400×200 image at 11π/6 (else branch): dWidth 100, dHeight
                // 173.2, dOWidth 200, dOHeight 346.4, giving 446.4 by 373.2.
                double new_width_d = dWidth + dOHeight;
                double new_height_d = dHeight + dOWidth;


                // round up
                int new_width = (int)Math.Ceiling(new_width_d);
                // Ceiling keeps the whole rotated image inside the canvas, so the example becomes
                // 447×374.
                int new_heigth = (int)Math.Ceiling(new_height_d);

                // Copy the base image to a new image that is rotated and extended
                System.Drawing.Bitmap b = new System.Drawing.Bitmap(new_width, new_heigth);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
                {
                    // DrawImage takes three points: destination upper-left, upper-right and
                    // lower-left corners. Each quadrant picks the corners that touch the canvas
                    // edges. In the example the points are (0,200), (346,0) and (100,374), giving
                    // a top edge of length 400 and a left edge of length 200.
                    System.Drawing.Point[] points;
                    // Determine the placement of base image, such that new is filled
                    if (0 <= theta && theta < Math.PI / 2)
                        points = new System.Drawing.Point[] { new System.Drawing.Point((int)dOHeight, 0), new System.Drawing.Point(new_width, (int)dHeight), new System.Drawing.Point(0, (int)dOWidth) };
                    else if (Math.PI / 2 <= theta && theta < Math.PI)
                        points = new System.Drawing.Point[] { new System.Drawing.Point(new_width, (int)dHeight), new System.Drawing.Point((int)dWidth, new_heigth), new System.Drawing.Point((int)dOHeight, 0) };
                    else if (Math.PI <= theta && theta < 3 * Math.PI / 2)
                        points = new System.Drawing.Point[] { new System.Drawing.Point((int)dWidth, new_heigth), new System.Drawing.Point(0, (int)dOWidth), new System.Drawing.Point(new_width, (int)dHeight) };
                    else
                        points = new System.Drawing.Point[] { new System.Drawing.Point(0, (int)dOWidth), new System.Drawing.Point((int)dOHeight, 0), new System.Drawing.Point((int)dWidth, new_heigth) };
                    
                    // Copy the image
                    g.DrawImage(base_img, points);
                }
                // Canvas pixels outside the rotated image are left as they were when the bitmap
                // was created.
                System.Drawing.Bitmap old_Bitmap = b;
                // The PNG is written to memory and BitmapFrame.Create reads it from there. The
                // stream position is reset to zero before that call.
                MemoryStream stream_out = new MemoryStream();
                old_Bitmap.Save(stream_out, System.Drawing.Imaging.ImageFormat.Png);
                // Both System.Drawing images are disposed once the PNG is in memory; the memory
                // stream itself stays with the BitmapFrame.
                old_Bitmap.Dispose();
                base_img.Dispose();
                stream_out.Position = 0;
                bitmap = BitmapFrame.Create(stream_out);
            }
            catch (Exception)
            {
            }
            return bitmap;
        }

        /// <summary>
        /// Sets the background's chart extent in cm and returns whether it can be shown, which is
        /// false when it has no image. Configured floor-plan width and height centre the image on
        /// the floor-plan X and Y. A zero size falls back to the image's pixel size centred on the
        /// origin.
        /// </summary>
        private bool SetMapBackgroundCoordinates(MapBackground mb)
        {
            if (mb.Image == null)
            {
                return false;
            }
            // Integer division happens before conversion, so a 301-pixel height gives 150.
            double imageVerticalHalfSize = mb.Image.PixelHeight / 2;
            double imageHorizontalHalfSize = mb.Image.PixelWidth / 2;

            // Latitude is the chart Y axis and longitude the X axis. For example,
            // FloorPlanYCentimeter 0 with height 2000 gives −1000 to 1000.
            mb.LatitudeMin = Settings.FloorPlanHeightCentimeter > 0u
                                ? Settings.FloorPlanYCentimeter - (Settings.FloorPlanHeightCentimeter / 2.0d)
                                : (-1 * imageVerticalHalfSize);
            mb.LatitudeMax = Settings.FloorPlanHeightCentimeter > 0u
                                ? Settings.FloorPlanYCentimeter + (Settings.FloorPlanHeightCentimeter / 2.0d)
                                : imageVerticalHalfSize;
            mb.LongitudeMin = Settings.FloorPlanWidthCentimeter > 0u
                                ? Settings.FloorPlanXCentimeter - (Settings.FloorPlanWidthCentimeter / 2.0d)
                                : (-1 * imageHorizontalHalfSize);
            mb.LongitudeMax = Settings.FloorPlanWidthCentimeter > 0u
                                ? Settings.FloorPlanXCentimeter + (Settings.FloorPlanWidthCentimeter / 2.0d)
                                : imageHorizontalHalfSize;

            // The default zoom grows to the floor plan plus a 20 cm margin when it reaches beyond
            // ±600. With the example above the zoom becomes −1020 to 1020.
            DefaultMaxZoomXY = DefaultMaxZoomXYVal > mb.LatitudeMax ? DefaultMaxZoomXYVal : mb.LatitudeMax + 20;
            DefaultMinZoomXY = DefaultMinZoomXYVal < mb.LatitudeMin ? DefaultMinZoomXYVal : mb.LatitudeMin - 20;

            return true;
        }

        /// <summary>
        /// Requires Settings and Annotations. The processor always receives the configured areas,
        /// so they keep their effect even when IsVisibleKeepOutAreas hides the rectangles.
        /// </summary>
        private void InitializeKeepOutAreas()
        {
            ClearKeepOutAreas();

            //load keep out areas from the config file
            _tagProcessor.KeepOutAreas.Load(Settings.KeepOutAreas);

            //plot areas on the cloud graph
            if (IsVisibleKeepOutAreas)
            {
                foreach (var graphicsRegion in _tagProcessor.KeepOutAreas.Areas)
                {
                    CreateKeepOutAreaAnnotation(graphicsRegion.X1, graphicsRegion.Y1, graphicsRegion.X2, graphicsRegion.Y2);
                }
            }
        }

        /// <summary>
        /// Removes only the annotations this class created for keep-out areas, disposing each, and
        /// leaves readers and other annotations in place.
        /// </summary>
        private void ClearKeepOutAreas()
        {
            foreach (var annotation in _keepOutAreaAnnotations)
            {
                Annotations.Remove(annotation);
                annotation.Dispose();
            }

            _keepOutAreaAnnotations.Clear();
        }

        /// <summary>
        /// Creates an annotation for a keep out area.
        /// </summary>
        /// <param name="x1">The value of x coordinate, the first point.</param>
        /// <param name="y1">The value of y coordinate, the first point.</param>
        /// <param name="x2">The value of x coordinate, the second point.</param>
        /// <param name="y2">The value of y coordinate, the second point.</param>
        private void CreateKeepOutAreaAnnotation(double x1, double y1, double x2, double y2)
        {
            // Builds a non-interactive translucent rectangle with a red border, spanning the two
            // corners in axis values.
            AnnotationXY annotation = new AnnotationXY();
            //Style of the annotation
            annotation.Style = AnnotationStyle.Rectangle;
            // An alpha of 100 out of 255 keeps tags behind the area visible.
            annotation.Fill.Color = Color.FromArgb(100, Colors.LightGray.R,
                Colors.LightGray.G, Colors.LightGray.B);
            annotation.Fill.Style = RectFillStyle.ColorOnly;
            annotation.Shadow.Visible = false;
            annotation.BorderLineStyle.Width = 5;
            annotation.BorderLineStyle.Color = Colors.Red;

            // Numbered from the count before adding, so areas read "Area 1", "Area 2" in load
            // order.
            annotation.Text = $"Area {_keepOutAreaAnnotations.Count + 1}";
            annotation.TextStyle.Color = Colors.Teal;

            annotation.LocationCoordinateSystem = CoordinateSystem.AxisValues;
            // Midpoint regardless of corner order; for x1 = 100 and x2 = −300 this gives −300 +
            // 200 = −100.
            double x = Math.Min(x1, x2) + (Math.Max(x1, x2) - Math.Min(x1, x2)) / 2;
            double y = Math.Min(y1, y2) + (Math.Max(y1, y2) - Math.Min(y1, y2)) / 2;
            annotation.LocationAxisValues.SetValues(x, y);
            annotation.Sizing = AnnotationXYSizing.AxisValuesBoundaries;
            // Boundaries take the corners as given; the anchor above is the centre used for the
            // label.
            annotation.AxisValuesBoundaries.SetValues(x1, x2, y1, y2);
            // All mouse editing is turned off, because areas come only from Settings.KeepOutAreas.
            annotation.TargetMoveByMouse = false;
            annotation.AnchorAdjustByMouse = false;
            annotation.RotateByMouse = false;
            annotation.MouseHighlight = MouseOverHighlight.None;
            annotation.MouseInteraction = false;

            Annotations.Add(annotation);

            _keepOutAreaAnnotations.Add(annotation);
        }

        /// <summary>
        /// Detaches the view's handlers from each reader before disposal. Only annotations still in
        /// the collection are removed, then the list is emptied.
        /// </summary>
        private void ClearReaders()
        {
            foreach (var annotation in ReaderAnnotations)
            {
                SetResetReaderEvents(false, annotation);
                // IndexOf guards against an annotation that is no longer in Annotations.
                int index = Annotations.IndexOf(annotation);
                if (index >= 0)
                {
                    Annotations.RemoveAndDispose(index);
                }
            }
            ReaderAnnotations.Clear();
        }

        /// <summary>
        /// Creates one reader icon at facility position X, Y in cm, rotated by the orientation. The
        /// icon is sized in screen pixels from the current axis scale and carries its data source
        /// in Tag for click and diagnostics lookups.
        /// </summary>
        private void AddReaders(short orientationDegrees, int X, int Y, ref string toolTip, ILocationDataSource dataSource)
        {
            //Annotation for reader
            AnnotationXY annotationReader = new AnnotationXY();
            // Visibility follows IsReaderVisible through a binding, so toggling it needs no loop
            // over readers.
            var binding = new Binding("IsReaderVisible") { Source = this };
            BindingOperations.SetBinding(annotationReader, AnnotationXY.VisibleProperty, binding);

            //draw readers a 100 cm * 100 cm
            float readerXCoord = ReaderXYValue;
            // Both start at 100 cm and are replaced with pixel sizes by
            // GetScaledReaderCoordinates.
            float readerYCoord = 1 * ReaderXYValue;
            GetScaledReaderCoordinates(ref readerXCoord, ref readerYCoord);
            annotationReader.SizeScreenCoords.SetValues(readerXCoord, readerYCoord);
            annotationReader.Sizing = AnnotationXYSizing.ScreenCoordinates;
            annotationReader.LocationCoordinateSystem = CoordinateSystem.AxisValues;
            annotationReader.LocationAxisValues.SetValues(X, Y);
            annotationReader.TargetAxisValues.X = X;
            annotationReader.TargetAxisValues.Y = Y;
            annotationReader.Text = toolTip + $"\nX: {X}, Y: {Y}, Orientation: {orientationDegrees},\n" +
                                    $"Cycle Time: 0s\nUnique Tags: 0\nTotal Reads: 0";
            // The click and hover handlers recover the data source from this Tag.
            annotationReader.Tag = dataSource;
            annotationReader.RotateAngle = orientationDegrees;
            annotationReader.Fill.Bitmap.Image = XarrayBitmapFrame;
            annotationReader.Fill.Style = RectFillStyle.Bitmap;
            annotationReader.Fill.Color = Colors.Transparent;
            annotationReader.Fill.GradientFill = GradientFill.Solid;
            annotationReader.Fill.Bitmap.Layout = BitmapFillLayout.Stretch;
            annotationReader.Style = AnnotationStyle.Rectangle;
            annotationReader.MouseInteraction = true;
            annotationReader.MoveByMouse = false;
            annotationReader.ResizeByMouse = false;
            annotationReader.RotateByMouse = false;
            annotationReader.AnchorAdjustByMouse = false;
            annotationReader.MouseHighlight = MouseOverHighlight.None;
            // Drawn behind the series and axes so that plotted tags stay on top of reader icons.
            annotationReader.Behind = true;
            annotationReader.RenderBehindAxes = true;
            annotationReader.ClipInsideGraph = false;
            annotationReader.Shadow.Visible = false;
            // The tooltip text stays hidden until OnReaderMouseOverOn shows it.
            annotationReader.TextStyle.Visible = false;
            annotationReader.TextStyle.VerticalAlign = AlignmentVertical.Top;
            annotationReader.TextStyle.HorizAlign = AlignmentHorizontal.Left;
            annotationReader.TextStyle.MultiLineTextHorizontalAlign = AlignmentHorizontal.Left;
            annotationReader.TextStyle.Font.Size = 18;
            annotationReader.TextStyle.Color = ThemeForeColor;
            annotationReader.TargetMoveByMouse = false;
            annotationReader.BorderVisible = false;
            annotationReader.ArrowLineStyle.Color = Colors.Transparent;
            // Hooks the view's mouse handlers before the annotation joins the chart.
            SetResetReaderEvents(true, annotationReader);
            Annotations.Add(annotationReader);
            ReaderAnnotations.Add(annotationReader);
        }

        /// <summary>
        /// Opens the configuration for the clicked reader's data source by publishing an event with
        /// this showcase's name.
        /// </summary>
        public void OnReaderMouseClick(object sender)
        {
            // Avoid opening the reader config form when running
            if (IsRunning == true) return;

            // Expects sender to be a reader annotation whose Tag was set in AddReaders.
            var dataSource = ((sender as AnnotationXY).Tag as IDataSource);
            var showcaseDataSourceInformation = new ShowcaseDataSourceInfo
            {
                ShowcaseName = ShowcaseName,
                DataSource = dataSource
            };
            _eventAggregator.GetEvent<DisplayShowcaseDataSourceConfigEvent>().Publish(showcaseDataSourceInformation);
        }

        /// <summary>
        /// Refreshes the diagnostic lines before showing the tooltip, so it shows current values.
        /// </summary>
        public void OnReaderMouseOverOn(object sender)
        {
            AnnotationXY reader = sender as AnnotationXY;

            SetDiagnosticsInfo(reader);

            reader.TextStyle.Visible = true;
        }

        /// <summary>
        /// Keeps the first two tooltip lines, name and position, and replaces everything after them
        /// with the processor's diagnostics. An empty diagnostics string leaves the text unchanged.
        /// </summary>
        private void SetDiagnosticsInfo(AnnotationXY reader)
        {
            var diagnosticsInfo = _tagProcessor.GetReaderDiagnosticsInfo(reader.Tag);
            if (diagnosticsInfo.Length == 0)
            {
                return;
            }

            // For example, "R1\nX: 100, Y: 200, Orientation: 90,\nCycle Time: 0s…" keeps "R1" and
            // the X/Y line and appends the diagnostics.
            var splitText = reader.Text.Split(new[] { '\n' });
            if(splitText.Length >= 2)
            {
                reader.Text = splitText[0] + "\n" + splitText[1] + "\n" + diagnosticsInfo;
            }
        }

        /// <summary>
        /// Only hides the tooltip; the text keeps the last diagnostics until the next hover.
        /// </summary>
        public void OnReaderMouseOverOff(object sender)
        {
            AnnotationXY reader = sender as AnnotationXY;
            reader.TextStyle.Visible = false;
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation to the view, so state
        /// such as Annotations persists between visits.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// An async void override: Settings arrives after an await, and InitializeVisuals then runs
        /// with whatever render state the view has reached by that time.
        /// </summary>
        public async override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            Settings = await _settingsManager.LoadSettings<LocationSettings>(Properties.Resources.Location_ShowcaseName);
            // A new settings record is replaced by the placeholder settings; only the loaded
            // Version is carried over.
            if (Settings.IsNew)
            {
                var version = Settings.Version;
                Settings = LocationSettings.Placeholder;
                Settings.Version = version;
            }
            InitializeVisuals();
        }

        /// <summary>
        /// Removes readers and keep-out rectangles and hides the floor plan. It clears the render
        /// flag so that nothing is drawn until the view renders again and calls
        /// OnViewInitialRender.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ClearKeepOutAreas();
            ClearReaders();

            if (_maps != null && _maps.Backgrounds.Count > 0)
            {
                //Hide the floor plan as its visibility is user driven.
                _maps.Backgrounds[0].Visible = false;
            }

            _isInitialRenderComplete = false;

            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// The start sequence is queued on the dispatcher and not awaited.
        /// ShowcaseStartFinishedEvent is published without waiting for that queued work, so
        /// IsRunning becomes true at once.
        /// </summary>
        protected override async Task StartAsync()
        {
            _dispatcherWrapper.BeginInvoke(async () =>
            {
                // Inside the queued work the order is: log headers, a logger configured for the
                // current time, then the base start.
                Log($"[{DateTime.Now.TimeOfDay} : {System.Threading.Thread.CurrentThread.ManagedThreadId}] StartAsync");
                _tagLogManager.UpdateConfigurationHeader(_locationDataSourceManager.GetConfigurationHeader());
                _tagLogManager.UpdateFieldHeader(_locationDataSourceManager.GetFieldHeader());

                await _tagLogManager.GetConfiguredLogger(DateTime.Now);
                await base.StartAsync();
                // A data source error publishes stop-finished, which sets IsRunning back to false,
                // and skips starting the processor.
                if (_dataSourceErrorStatus)
                {
                    _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
                    return;
                }

                // The summary dialog is raised before tag processing starts.
                if (Settings.EnableTagOfInterestSummary)
                {
                    DisplayTOISummaryRequest.Raise(new Confirmation { Title = Properties.Resources.LocationTOISummaryView_Title });
                }

                _tagProcessor.Start(Settings, MinReaderUpdateInterval);
            });
            _eventAggregator.GetEvent<ShowcaseStartFinishedEvent>().Publish();
        }

        /// <summary>
        /// Stops the base data flow before the tag processor, then announces completion, which
        /// clears IsRunning.
        /// </summary>
        protected override async Task StopAsync()
        {
            Log($"[{DateTime.Now.TimeOfDay} : {System.Threading.Thread.CurrentThread.ManagedThreadId}] StopAsync");
            await base.StopAsync();
            _tagProcessor.Stop();
            _eventAggregator.GetEvent<ShowcaseStopFinishedEvent>().Publish();
            
        }

        /// <summary>
        /// Forwards every report to the tag processor.
        /// </summary>
        protected override void TagReceivedReport(LocationTagReport tagReport)
        {
            _tagProcessor.ReceiveTagReportAndSignal(tagReport);
        }
        /// <summary>
        /// Raises the change for the given property and then writes the whole Settings object under
        /// this showcase's name.
        /// </summary>
        internal void SaveSettings(string propertyName)
        {
            RaisePropertyChanged(propertyName);
            _settingsManager.SaveSettings(Properties.Resources.Location_ShowcaseName, Settings);
        }

        /// <summary>
        /// Publishes the current maximized state. This class's own subscription writes the received
        /// value back into Settings and saves it.
        /// </summary>
        private void ToggleMaximumScreenSize()
        {
            //Maximize the View within the shell's window
            _eventAggregator.GetEvent<MaximizeWindowEvent>().Publish(IsWindowMaximized);
        }

        /// <summary>
        /// Publishes false, which this class's subscription stores as not maximized.
        /// </summary>
        private void ToggleMinimumScreenSize()
        {
            //Minimize the View within the shell's window
            _eventAggregator.GetEvent<MaximizeWindowEvent>().Publish(false);
        }


        /// <summary>
        /// Only requests a start; the showcase starts after ShowcaseStartRequested approves it for
        /// the active showcase.
        /// </summary>
        private void Start()
        {
            _eventAggregator.GetEvent<ShowcaseStartRequestedEvent>().Publish();
        }

        /// <summary>
        /// Requests a stop through the event aggregator instead of calling StopAsync directly.
        /// </summary>
        private void Stop()
        {
            _eventAggregator.GetEvent<ShowcaseStopRequestedEvent>().Publish();
        }

        private void Log(string message)
        {
        }
    }
}
