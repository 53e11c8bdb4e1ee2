/*
 * Turns streamed location tag reports into chart points: one series of per-reader reported
 * positions and one series of computed positions. It also shares the same data with a heatmap
 * processor, which draws it in heatmap mode. Reports arrive through ReceiveTagReportAndSignal,
 * which works under a lock. It adds, updates or removes entries in a concurrent EPC-keyed
 * dictionary, feeds the weighted-average algorithm, and queues positions filtered by keep-out
 * areas, the movement threshold and confidence. On each WPF rendering pass, UpdateUI snapshots
 * that dictionary, dequeues positions and rebuilds both series' point arrays. Init must run before
 * Start, which clears the series and uses the view callbacks that Init captures; once Stop clears
 * the running flag, the rendering handler detaches itself on the next frame or through the
 * heatmap's unregister event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Impinj.Location.Algorithms;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using Prism.Events;
using Impinj.Location.Algorithms.Interfaces;
using BrasaZa.Configuration;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.Toi.Interfaces;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using BrasaZa.Location.Wpf.Converters;
using BrasaZa.Location;
using BrasaZa.Location.Interfaces;
using BrasaZa.Toi;
using BrasaZa.UI.Infrastructure.Interfaces;
using Impinj.OctaneSdk;
using Settings = Impinj.OctaneSdk.Settings;


namespace BrasaZa.Location.Wpf
{
   /// <summary>
   /// One instance owns both chart series, the EPC dictionary, the per-reader diagnostics metrics
   /// and the cached run settings for a location view.
   /// </summary>
   internal class TagProcessor : IProcessTag
   {
      #region Constants
      /// <summary>
      /// Turns the user's exclude-low-confidence percentage into a fraction, e.g. 25 becomes 0.25.
      /// </summary>
      private const double HundredPercent = 100.0;
      private const double EventMarkerOffset_Y = 50.0;//approx half height of circle point
      /// <summary>
      /// Y-axis span, in axis units, beyond which OnRangeChanged stops rescaling points, so
      /// far-zoomed-out points keep their last size.
      /// </summary>
      private const double ScaleTagZoomOutLimit = 4000.0;

      /// <summary>
      /// Divisor for the reader's cycle duration in microseconds; 2,500,000 becomes 2.5 seconds.
      /// </summary>
      private const float MicroSecondsToSeconds = 1.0E+6f;
      private const double SecondsToMilliseconds = 1000.0;
      private const double CalibrationForSmoothMovementZero = 0.5;
      #endregion Constants

      /// <summary>
      /// Entry of the tags-of-interest map: the file that listed the EPC and the color to draw it
      /// in. EPCs absent from the map are handled as stray tags.
      /// </summary>
      private class EpcTOIInfo
      {
         public string TOIFilename { get; set; }
         public Color TagColor { get; set; }
      }

      #region Members

      // Used for rendering locations and tracking visibility
      private Dictionary<string, EpcTOIInfo> _epcTOIInfoMap = new Dictionary<string, EpcTOIInfo>();
      /// <summary>
      /// Latest end-of-cycle metrics per reader. The diagnostics handler writes them; report
      /// processing reads them to configure readers, and GetReaderDiagnosticsInfo reads them for
      /// display.
      /// </summary>
      private ConcurrentDictionary<IReader, EndOfCycleMetrics> _endOfCycleMetricsByReader = new ConcurrentDictionary<IReader, EndOfCycleMetrics>();

      /// <summary>
      /// Recreated on each Start and cancelled by Stop; ReceiveTagReportAndSignal drops reports
      /// while it is null or cancelled.
      /// </summary>
      private CancellationTokenSource _cancellationTokenSource;
      private CancellationToken _cancellationToken;

      private readonly IDispatcherWrapper _dispatcherWrapper;
      private readonly IHeatmap _heatmapProcessor;
      /// <summary>
      /// Every entry or update read is added to this estimator, and every reader removal takes that
      /// reader's read for the EPC back out.
      /// </summary>
      private readonly WeightedAverage _locationAlgorithm;
      private readonly IEnabledTagOfInterestManager _enabledTagOfInterestManager;
      private readonly IEventAggregator _eventAggregator;

      // Normal running variables
      private bool _isRunning;

      // Current Settings:
      // For Report Points view
      private PointDisplayType _pointDisplayType = PointDisplayType.DisplayAllReportedPositions;
      private bool _isBlackBackground = false;

      // For display of all points
      private string _strayTagColor = "";

      // Ratio between axis range and point size
      private float _pointWidthRangeRatio = 8f;

      // For KeepOut Areas
      private readonly KeepOutAreas _keepOutAreas = new KeepOutAreas();
      /// <summary>
      /// Gate for both keep-out checks; when false, every position counts as outside all areas and
      /// is left unmoved.
      /// </summary>
      private bool _keepOutAreasEnabled = false;

      // For movement thresholds
      private bool _enableMovementThreshold = false;
      /// <summary>
      /// Compared with the distance from a tag's previous computed position to its new one; it is
      /// ignored unless _enableMovementThreshold is set.
      /// </summary>
      private uint _movementThresholdCentimeter = 0;



      // For smooth movement handling
      private bool _enableSmoothMovement = false;
      /// <summary>
      /// Derived in Start and never zero: either a 500 ms fallback, the user's time, or that time
      /// clamped to the reader update interval.
      /// </summary>
      private double _smoothMovementTimeMilliseconds;

      // for exclude low Confidence Points
      private bool _excludeLowConfidenceTags = false;
      /// <summary>
      /// A fraction from 0 to 1, since Start divides the percent by 100; it is the share of
      /// lowest-confidence tags to hide.
      /// </summary>
      private double _excludeLowConfidencePercent = 0.0;

      //Last triggered time to update the UI
      private DateTime _lastTriggerTime;
      #endregion Members
      #region Accessor Properties

      /// <summary>
      /// Captured from the view in Init. Every chart mutation here is bracketed by these two calls,
      /// so they must be set before Start or any hover event.
      /// </summary>
      private Action UIBeginUpdate { get; set; }
      private Action UIEndUpdate { get; set; }

      /// <summary>
      /// Exposes the same instance that the keep-out checks use, so areas changed through it apply
      /// to the next processed report.
      /// </summary>
      public KeepOutAreas KeepOutAreas
      {
         get { return _keepOutAreas; }
      }
      #endregion Accessor Properties

      /// <summary>
      /// Only stores dependencies and creates its own heatmap processor and algorithm; the chart
      /// series do not exist until Init.
      /// </summary>
      public TagProcessor(IEventAggregator eventAggregator, IDispatcherWrapper dispatcherWrapper,
          IEnabledTagOfInterestManager enabledTagOfInterestManager, ILocationDataSourceManager dataSourceManager,
          ITOIFileSummaryProcess toiFileSummaryInfo, ITagLogManager tagLogManager, ILocationView locationView)
      {
         _eventAggregator = eventAggregator;
         _dispatcherWrapper = dispatcherWrapper;
         _enabledTagOfInterestManager = enabledTagOfInterestManager;
         _dataSourceManager = dataSourceManager;
         _toiFileSummaryInfo = toiFileSummaryInfo;
         _tagLogManager = tagLogManager;
         _locationView = locationView;

         _heatmapProcessor = new LocationHeatmap();

         _locationAlgorithm = new WeightedAverage();
      }

      /// <summary>
      /// Rescales both series' glyphs after zoom or pan so that a point keeps a constant size in
      /// data units. Pixels per X unit times _pointWidthRangeRatio gives the size: with a ratio of
      /// 18 and 100 units now spanning 1000 pixels, points become 1000 × 18 / 100 = 180 pixels
      /// wide.
      /// </summary>
      public void OnRangeChanged()
      {
         // Range changes can fire before Init has built the series.
         if ((_computedTagsSeries == null) || (_reportedTagsSeries == null))
            return;

         if (Math.Abs(_locationView.YAxis.Maximum - _locationView.YAxis.Minimum) > ScaleTagZoomOutLimit)
            return;

         var xAxis = _locationView.XAxis;
         var _currentXAxisZoomRatio = (xAxis.ValueToCoord(xAxis.Maximum) - xAxis.ValueToCoord(xAxis.Minimum)) * _pointWidthRangeRatio
            / (float)(xAxis.Maximum - xAxis.Minimum);

         _computedTagsSeries.PointStyle.Width = _currentXAxisZoomRatio;
         _computedTagsSeries.PointStyle.Height = _currentXAxisZoomRatio;

         _reportedTagsSeries.PointStyle.Width = _currentXAxisZoomRatio;
         _reportedTagsSeries.PointStyle.Height = _currentXAxisZoomRatio;

      }

      /// <summary>
      /// Captures the view's update callbacks and derives the point-size ratio. It initializes the
      /// heatmap with the shared dictionary and builds the reported series (cross-line points) and
      /// the computed series (circles). Both series color each point individually and carry one
      /// hidden event marker used as a hover tooltip.
      /// </summary>
      public void Init(double minX, double maxX, double minY, double maxY, FreeformPointLineSeriesCollection seriesCollection, IntensityGridSeriesCollection heatSeriesCollection)
      {
         UIBeginUpdate = _locationView.UIBeginUpdate;
         UIEndUpdate = _locationView.UIEndUpdate;

         // Pixel width of an 18-unit span on the X axis, used as the starting point diameter.
         var pointDiameter = _locationView.XAxis.ValueToCoord(9.0) - _locationView.XAxis.ValueToCoord(-9.0);
         // Data units per pixel times that diameter; on a linear axis this equals the 18-unit
         // span. For example, 100 units over 500 pixels gives a 90-pixel diameter and 100 / 500 ×
         // 90 = 18.
         _pointWidthRangeRatio = (float)(maxX - minX) /
            (_locationView.XAxis.ValueToCoord(maxX) - _locationView.XAxis.ValueToCoord(minX)) * pointDiameter;

         _heatmapProcessor.Init(minX, maxX, minY, maxY, _locationEpcDictionary, heatSeriesCollection, UIBeginUpdate, UIEndUpdate);
         // Lets the heatmap detach the rendering handler, because UpdateUI, which also detaches
         // it, does not run in heatmap mode.
         _heatmapProcessor.UnregisterCompositionTargetRendering += HeatmapProcessor_UnregisterCompositionTargetRendering;

         _reportedTagsSeries = new FreeformPointLineSeries();
         _reportedTagsSeries.Title.Visible = false;
         _reportedTagsSeries.LineVisible = false;
         _reportedTagsSeries.PointsVisible = true;
         _reportedTagsSeries.PointsType = PointsType.Basic;
         _reportedTagsSeries.PointStyle.Shape = Shape.CrossLines;
         _reportedTagsSeries.PointStyle.Color1 = Color.FromArgb(255, Colors.Yellow.R, Colors.Yellow.G, Colors.Yellow.B);
         _reportedTagsSeries.PointStyle.BorderColor = System.Windows.Media.Colors.Black;
         _reportedTagsSeries.PointStyle.BorderWidth = 2.0F;
         _reportedTagsSeries.PointStyle.GradientFill = GradientFillPoint.No;
         // Each SeriesPoint carries its own color (a TOI color or the stray color), so Color1
         // above only serves as a default.
         _reportedTagsSeries.IndividualPointColoring = PointColoringTarget.Color1;
         _reportedTagsSeries.PointStyle.Width = pointDiameter;
         _reportedTagsSeries.PointStyle.Height = pointDiameter;
         _reportedTagsSeries.PointStyle.BodyThickness = 1.0F;
         _reportedTagsSeries.PointCountLimit = 100000;
         _reportedTagsSeries.PointCountLimitEnabled = true;
         _reportedTagsSeries.ShowInLegendBox = false;
         _reportedTagsSeries.MouseInteraction = true;
         _reportedTagsSeries.MouseHighlight = MouseOverHighlight.No;
         // Hovering near a point shows the series' single marker as a tooltip; leaving hides it
         // again.
         _reportedTagsSeries.MouseOverOn += OnMouseOverOnSeriesPoint;
         _reportedTagsSeries.MouseOverOff += OnMouseOverOffSeriesPoint;

         // Must exist before the hover handlers fire, since they use SeriesEventMarkers[0]
         // directly.
         CreateSeriesEventMarker(_reportedTagsSeries);

         seriesCollection.Add(_reportedTagsSeries);

         _computedTagsSeries = new FreeformPointLineSeries();
         _computedTagsSeries.Title.Visible = false;
         _computedTagsSeries.LineVisible = false;
         _computedTagsSeries.PointsVisible = true;
         _computedTagsSeries.PointsType = PointsType.Basic;
         _computedTagsSeries.PointStyle.Shape = Shape.Circle;
         _computedTagsSeries.PointStyle.Color1 = Color.FromArgb(255, Colors.Yellow.R, Colors.Yellow.G, Colors.Yellow.B);
         _computedTagsSeries.PointStyle.BorderColor = System.Windows.Media.Colors.Black;
         _computedTagsSeries.PointStyle.BorderWidth = 2.0F;
         _computedTagsSeries.PointStyle.GradientFill = GradientFillPoint.No;
         _computedTagsSeries.IndividualPointColoring = PointColoringTarget.Color1;
         _computedTagsSeries.PointStyle.Width = pointDiameter;
         _computedTagsSeries.PointStyle.Height = pointDiameter;
         _computedTagsSeries.PointStyle.BodyThickness = 1.0F;
         _computedTagsSeries.PointCountLimit = 100000;
         _computedTagsSeries.PointCountLimitEnabled = true;
         _computedTagsSeries.ShowInLegendBox = false;
         _computedTagsSeries.MouseInteraction = true;
         _computedTagsSeries.MouseHighlight = MouseOverHighlight.No;
         _computedTagsSeries.MouseOverOn += OnMouseOverOnSeriesPoint;
         _computedTagsSeries.MouseOverOff += OnMouseOverOffSeriesPoint;

         CreateSeriesEventMarker(_computedTagsSeries);

         seriesCollection.Add(_computedTagsSeries);
      }

      /// <summary>
      /// Takes the mouse position relative to the element under the cursor and shows the tooltip
      /// for the nearest point.
      /// </summary>
      private void OnMouseOverOnSeriesPoint(object sender, MouseEventArgs e)
      {
         UIBeginUpdate();
         var mousePoint = e.MouseDevice.GetPosition(e.MouseDevice.DirectlyOver);
         OnMouseOverSeriesPoint(sender as FreeformPointLineSeries, mousePoint);
         UIEndUpdate();
      }

      /// <summary>
      /// Only subscribed on the two series built in Init, each of which holds exactly one marker at
      /// index 0.
      /// </summary>
      private void OnMouseOverOffSeriesPoint(object sender, MouseEventArgs e)
      {
         UIBeginUpdate();
         (sender as FreeformPointLineSeries).SeriesEventMarkers[0].Visible = false;
         UIEndUpdate();
      }

      /// <summary>
      /// Moves the marker to the nearest data point and fills its label; if no nearest point is
      /// found, the marker is left unchanged.
      /// </summary>
      private void OnMouseOverSeriesPoint(FreeformPointLineSeries series, Point mousePoint)
      {
         double pointX = -1, pointY = -1;
         int pointIndex = -1;
         if (series.SolveNearestDataPointByCoord((int)mousePoint.X, (int)mousePoint.Y, out pointX, out pointY, out pointIndex))
         {
            var toolTip = GetSeriesPointTooltip(series, pointIndex);
            series.SeriesEventMarkers[0].Visible = true;
            series.SeriesEventMarkers[0].XValue = pointX;
            // The offset is in Y-axis units and lifts the label above the point's circle.
            series.SeriesEventMarkers[0].YValue = pointY - EventMarkerOffset_Y;
            series.SeriesEventMarkers[0].Label.Color = _locationView.ThemeForeColor;
            series.SeriesEventMarkers[0].Label.Text = toolTip;
            series.SeriesEventMarkers[0].Label.Visible = true;
         }
      }

      /// <summary>
      /// Returns the ToString of the object UpdateUI attached as the point's Tag. That is a
      /// LocationEPCInfo on the computed series and a ReaderPointInfo on the reported series. Any
      /// other series, or a Tag of another type, yields an empty string.
      /// </summary>
      private string GetSeriesPointTooltip(FreeformPointLineSeries series, int pointIndex)
      {
         var toolTip = "";
         // Series for Computed Tags
         if (series == _computedTagsSeries)
         {
            LocationEPCInfo locEpcInfo = null;
            locEpcInfo = series.Points[pointIndex].Tag as LocationEPCInfo;
            if (locEpcInfo != null)
            {
               toolTip = locEpcInfo.ToString();
            }
         }
         else if (series == _reportedTagsSeries)
         {
            ReaderPointInfo epcPointInfo = series.Points[pointIndex].Tag as ReaderPointInfo;
            if (epcPointInfo != null)
            {
               toolTip = epcPointInfo.ToString();
            }
         }
         return toolTip;
      }

      /// <summary>
      /// Replaces the series' marker collection with one marker whose symbol has zero size and is
      /// transparent, so only its label can show, and only when hover makes it visible. The marker
      /// ignores the mouse, so it can neither take hover events nor be dragged.
      /// </summary>
      private void CreateSeriesEventMarker(FreeformPointLineSeries series)
      {
         series.SeriesEventMarkers = new SeriesEventMarkerCollection();
         var item = new SeriesEventMarker
         {
            MouseInteraction = false,
            MoveByMouse = false
         };

         var title = new EventMarkerTitle();
         title.Color = _locationView.ThemeForeColor;
         // Alpha 180 gives a semi-transparent white box behind the label text.
         title.Fill.Color = Color.FromArgb(180, Colors.White.R, Colors.White.G, Colors.White.B);
         title.Visible = false;
         title.HorizontalAlign = AlignmentHorizontal.Center;
         title.VerticalAlign = AlignmentVertical.Bottom;
         item.Label = title;
         item.Symbol = CreatePointShapeStyle();
         item.Visible = false;
         series.SeriesEventMarkers.Add(item);
      }

      private static SeriesMarkerPointShapeStyle CreatePointShapeStyle()
      {
         var symbol = new SeriesMarkerPointShapeStyle();
         symbol.BorderWidth = 0;
         symbol.BorderColor = Colors.Transparent;
         symbol.Color1 = Colors.Transparent;
         symbol.Height = 0.0f;
         symbol.Width = 0.0f;
         return symbol;
      }

      private void HeatmapProcessor_UnregisterCompositionTargetRendering()
      {
         // If the CompositionTarget.Rendering got unregistered (via internal error or "Stop" button, 
         // unregister from the CompositionTarget.Rendering since it is causing CPU to consume 100% continously
         CompositionTarget.Rendering -= CompositionTarget_Rendering;
      }

      /// <summary>
      /// Only the heatmap takes live setting changes; the cached point-display settings change on
      /// the next Start.
      /// </summary>
      public void OnSettingsChanged(LocationSettings settings)
      {
         _heatmapProcessor.OnSettingsChanged(settings);
      }

      /// <summary>
      /// Caches every setting that the report and render paths read, derives the smooth-movement
      /// time, and replaces the cancellation source. It then clears old tags, hooks rendering, and
      /// finally subscribes to diagnostics, so diagnostics are handled only after the clearing.
      /// </summary>
      public void Start(LocationSettings settings, double minReaderUpdateIntervalSecs)
      {
         _isRunning = true;
         _toiFileSummaryInfo.ResetTagsReadFromFiles();

         // Cache current settings
         _pointDisplayType = settings.SelectedPointDisplay;
         _isBlackBackground = settings.BlackBackground;
         _enableMovementThreshold = settings.EnableMovementThreshold;
         _movementThresholdCentimeter = settings.MovementThresholdCentimeter;
         _enableSmoothMovement = settings.EnableSmoothMovement;

         // Calculate smooth movement time based on user settings
         // We don't allow for 0 seconds of smooth movement since that defeats the point of smooth movement
         // Currently use (0.5 seconds)
         // Clamp the smooth movement time down to reader update rate if user chose to not filter movement with (Enable Movement Threshold)
         // Also use (0.5 seconds) to avoid dividing by zero
         if (settings.SmoothMovementTimeSeconds == 0 ||
            (!settings.EnableMovementThreshold && minReaderUpdateIntervalSecs == 0))
         {
            _smoothMovementTimeMilliseconds = 500;
         }
         else if (!settings.EnableMovementThreshold &&
            settings.SmoothMovementTimeSeconds > minReaderUpdateIntervalSecs)
         {
            // Example: smooth time 2 s, movement threshold disabled and reader interval 1 s gives
            // 1000 ms.
            _smoothMovementTimeMilliseconds = minReaderUpdateIntervalSecs * SecondsToMilliseconds;

         }
         else
         {
            // Reached when the movement threshold is enabled, or when the smooth time does not
            // exceed the reader interval; 2 s becomes 2000 ms.
            _smoothMovementTimeMilliseconds = settings.SmoothMovementTimeSeconds * SecondsToMilliseconds;
         }

         _strayTagColor = settings.StrayTagColor;

         _excludeLowConfidenceTags = settings.ExcludeLowConfidenceTags;
         // E.g. a setting of 30 is stored as 0.3.
         _excludeLowConfidencePercent = settings.ExcludeLowConfidencePercent / HundredPercent;
         _keepOutAreasEnabled = settings.IsEnableKeepOutAreas;

         // A fresh, uncancelled source reopens report intake after an earlier Stop cancelled the
         // old one.
         _cancellationTokenSource?.Dispose();
         _cancellationTokenSource = new CancellationTokenSource();
         _cancellationToken = _cancellationTokenSource.Token;

         StartProcessAndTriggerUI(settings);

         _dataSourceManager.DiagnosticsReport += LocationDataSourceOnDiagnosticsReport;
      }

      /// <summary>
      ///    Start the process of fetching location tags when tag read occurs and trigger the UI to corresponding tags positions
      /// </summary>
      /// <param name="settings"> Current location settings </param>
      private void StartProcessAndTriggerUI(LocationSettings settings)
      {
         // The map rebuild runs on a worker and is not awaited, so reports handled before it
         // finishes use the previous map for colors and TOI lookups.
         LoadEpcColorMap();
         // Clears the chart on the dispatcher and empties the dictionary, so a new run starts
         // without stale tags.
         ProcessCleanup();

         Log("ProcessAndDispatchToChart Start");

         // In heatmap mode the rendering handler forwards to the heatmap; otherwise the heatmap is
         // reset so that old intensity does not linger.
         if (_pointDisplayType == PointDisplayType.HeatMap)
         {
            // Need to always start the heatmap processor
            _heatmapProcessor.Start(settings.Persistence,
               settings.RadiusCentimeter,
               settings.Intensity);
         }
         else
         {
            _heatmapProcessor.ResetHeatmap();
         }
         // Detaching before attaching keeps exactly one subscription when Start runs repeatedly,
         // so UpdateUI runs at most once per frame.
         CompositionTarget.Rendering -= CompositionTarget_Rendering;
         CompositionTarget.Rendering += CompositionTarget_Rendering;

         Log("ProcessAndDispatchToChart Exit");
      }

      /// <summary>
      /// Uses the display type cached at Start to pick, on every frame, whether the heatmap or the
      /// point series draw.
      /// </summary>
      private void CompositionTarget_Rendering(object sender, EventArgs e)
      {
         if (_pointDisplayType == PointDisplayType.HeatMap)
         {
            _heatmapProcessor.UpdateUI(_isRunning);
         }
         else
         {
            UpdateUI();
         }
      }

      /// <summary>
      /// Processes Trigger signal when a new tag has been read
      /// and processes the tag report under the location data lock
      /// </summary>
      /// <param name="tagReport"></param>
      public void ReceiveTagReportAndSignal(LocationTagReport tagReport)
      {
         // Any exception from logging or processing is caught and logged, so a bad report does not
         // propagate back to the raising data source.
         try
         {
            // Serializes report handling, so dictionary changes, algorithm reads and confidence
            // sorting run one report at a time. UpdateUI does not take this lock; it works from a
            // snapshot instead.
            lock (_locationDataSyncLock)
            {
               // Reports that arrive before Start or after Stop are dropped.
               if ((_cancellationTokenSource == null) || _cancellationTokenSource.IsCancellationRequested)
                  return;

               lock (_locationDataSyncLock)
               {
                  if ((_cancellationTokenSource == null) || (_cancellationTokenSource.IsCancellationRequested))
                     return;

                  string DataSourceName = "";
                  IDataSource ds;

                  // The data source is held weakly; if it has been collected, the name stays
                  // empty.
                  if (tagReport.DataSource.TryGetTarget(out ds))
                  {
                     DataSourceName = ds.DisplayName;
                  }

                  Log(tagReport.Timestamp, tagReport.TimestampHost,
                     string.Format($"ReceiveTagReportAndSignal({DataSourceName}) - TAG({tagReport.ReportType}) ") +
                     string.Format($"EPC({tagReport.Epc}) READCOUNT({tagReport.ReadCount}) : X") +
                     string.Format($" {tagReport.LocationXCentimeter}, Y {tagReport.LocationYCentimeter}."));

                  ProcessReport(tagReport);
               }
            }
         }
         catch (Exception ex)
         {
            Log("ReceiveTagReportAndSignal - Ex(" + ex.Message + ")");
         }
      }

      /// <summary>
      /// Process the Tag Report info based on Operating mode (report already locked)
      /// </summary>
      /// <param name="tagReport"></param>
      private void ProcessReport(LocationTagReport tagReport)
      {
         switch (tagReport.ReportType)
         {
            // Entry and Update reports are both handled as a tag entry or update. Only Exit
            // removes the reader's point.
            case LocationReportType.Update:
            case LocationReportType.Entry:
               ProcessTagEntryAndUpdate(tagReport);
               break;
            case LocationReportType.Exit:
               ProcessTagExit(tagReport);
               break;
            // Any other report type is only logged and leaves all state untouched.
            default:
               Log($"ProcessReport() -Invalid Tag Location Report Type ({tagReport.ReportType})");
               break;
         }
      }

      /// <summary>
      /// Runs shutdown on a thread-pool task so that the heatmap wait does not block the caller,
      /// which returns before shutdown completes. It does nothing when not running. The order is:
      /// detach diagnostics, clear _isRunning so the next frame detaches rendering, cancel so new
      /// reports are dropped, then wait for the heatmap.
      /// </summary>
      public async void Stop()
      {
         await Task.Run(() =>
          {
             if (!_isRunning)
                return;

             _dataSourceManager.DiagnosticsReport -= LocationDataSourceOnDiagnosticsReport;
             _isRunning = false;
             _cancellationTokenSource?.Cancel();
             _heatmapProcessor.WaitForStop();
          });
      }

      // retrieve location information for the readers supporting it
      public string GetReaderDiagnosticsInfo(object readerObj)
      {
         var reader = readerObj as IReader;
         var diagnosticsInfo = "";

         // readerObj must be a non-null IReader, because the concurrent dictionary throws on a
         // null key; a reader with no metrics yet gives an empty string.
         if (_endOfCycleMetricsByReader.TryGetValue(reader, out EndOfCycleMetrics endOfCycleMetrics))
         {
            var cycleTime = endOfCycleMetrics.previous_cycle_duration_us / MicroSecondsToSeconds;
            // "#.0" prints one decimal and drops a leading zero: 2,500,000 µs gives "2.5s" and
            // 500,000 µs gives ".5s".
            diagnosticsInfo = $"Cycle Time: {cycleTime:#.0}s\n" +
                              $"Unique Tags: {endOfCycleMetrics.previous_cycle_total_tags}\n" +
                              $"Total Reads: {endOfCycleMetrics.previous_cycle_total_reads}";
         }

         return diagnosticsInfo;
      }

      // Location diagnostics information are reported for each connected reader.
      // The cycle time, unique tags and reads per cycle are kept per reader
      // and the diagnostics are passed on to the tag logger.
      private void LocationDataSourceOnDiagnosticsReport(object sender, LocationDiagnosticsReport report)
      {
         // The sender serves both as the data source logged with the metrics and as the reader key
         // of the metrics table.
         try
         {
            var locDataSource = sender as IDataSource;
            var reader = sender as IReader;
            EndOfCycleMetrics previousMetrics = null;
            // The first report for a reader creates an empty entry. previousMetrics refers to the
            // same object the loop below updates, so the logger receives the values just parsed
            // from this report.
            if (!_endOfCycleMetricsByReader.TryGetValue(reader, out previousMetrics))
            {
               previousMetrics = new EndOfCycleMetrics(); //empty previous metrics
               _endOfCycleMetricsByReader.TryAdd(reader, previousMetrics);
            }

            List<uint> metrics = report.Metrics;
            // Metrics are flat id/value pairs read two at a time: [100, 2500000, 101, 340, 102,
            // 12] sets 2,500,000 µs, 340 reads and 12 tags. Other ids are skipped, and an
            // odd-length list throws on the last idx + 1, which the catch logs.
            for (int idx = 0; idx < metrics.Count; idx += 2)
            {
               if (metrics[idx] == 100) //previous cycle duration(us)
               {
                  _endOfCycleMetricsByReader[reader].previous_cycle_duration_us = metrics[idx + 1];
               }

               if (metrics[idx] == 101) //previous cycle total reads
               {
                  _endOfCycleMetricsByReader[reader].previous_cycle_total_reads = metrics[idx + 1];
               }

               if (metrics[idx] == 102) //previous cycle total tags
               {
                  _endOfCycleMetricsByReader[reader].previous_cycle_total_tags = metrics[idx + 1];
               }
            }

            // Both the raw metric list and the three extracted values go to the current tag
            // logger, when one is set.
            var locDiagnosticsData = new LocationDiagnosticsData(locDataSource, report.Metrics,
               previousMetrics.previous_cycle_duration_us, previousMetrics.previous_cycle_total_reads,
               previousMetrics.previous_cycle_total_tags);

            _tagLogManager.CurrentLogger?.Log(locDiagnosticsData);
         }
         catch (Exception ex)
         {
            Log("LocationDataSourceOnDiagnosticsReport, Exc(" + ex.StackTrace + ")");
         }
      }

      /// <summary>
      /// Joins values with commas and no spaces: [3, 4, 5] gives "3,4,5", while null or an empty
      /// list gives an empty string.
      /// </summary>
      public static string IntListToCsv(List<uint> ints)
      {
         StringBuilder csvBuilder = new StringBuilder(string.Empty);

         // if our input list is non-null and contains at least one element, print it in csv form
         if (ints != null && ints.Count > 0)
         {
            csvBuilder.Append(ints[0]);
            for (int i = 1; i < ints.Count; i++)
            {
               csvBuilder.Append("," + ints[i]);
            }
         }

         return csvBuilder.ToString();
      }

      /// <summary>
      /// A tag leaves the dictionary only when its last reader point is removed.
      /// </summary>
      public int TotalNoOfTags { get { return LocationEpcDictionary.Count; } }

      /// <summary>
      /// Leaves both ref values unchanged if the EPC or that reader's point is unknown. Otherwise
      /// it dequeues the reader point's reported position before reading Coordinate, the same order
      /// UpdateUI uses, and truncates to whole centimeters, e.g. 123.9 becomes 123.
      /// </summary>
      public void GetEpcReportedLocation(string epc, IReader reader, ref int locationXCm, ref int locationYCm)
      {
         if (!LocationEpcDictionary.ContainsKey(epc))
            return;

         var locationEpcInfo = LocationEpcDictionary[epc];
         if (!locationEpcInfo.ReaderPoints.ContainsKey(reader))
            return;

         locationEpcInfo.ReaderPoints[reader].DequeueReportedPosition();
         locationXCm = (int)locationEpcInfo.ReaderPoints[reader].Coordinate.X;
         locationYCm = (int)locationEpcInfo.ReaderPoints[reader].Coordinate.Y;
      }

      /// <summary>
      /// Follows the same pattern for the computed position, except that DequeueComputedPosition
      /// gets no smoothing arguments here, whereas UpdateUI passes the smooth-movement settings.
      /// </summary>
      public void GetEpcComputedLocation(string epc, ref int locationXCm, ref int locationYCm)
      {
         if (!LocationEpcDictionary.ContainsKey(epc))
            return;

         var locationEpcInfo = LocationEpcDictionary[epc];
         locationEpcInfo.DequeueComputedPosition();

         locationXCm = (int)locationEpcInfo.CurrentComputedPosition.Position.ToPoint().X;
         locationYCm = (int)locationEpcInfo.CurrentComputedPosition.Position.ToPoint().Y;
      }

      // Called on each rendering pass while running
      // Dequeues the stamped positions of all seen tags
      // Loop through Tag List and add points to Series
      private void UpdateUI()
      {
         // If we are no longer running or the CompositionTargetRendering hasn't been unregisterd (was not 
         // triggered externally), unregister from the CompositionTarget.Rendering since it is causing CPU to consume 100% continously
         if (!_isRunning)
         {
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
            return;
         }

         UIBeginUpdate();

         // Fresh lists each frame; the series receive whole new arrays below rather than
         // incremental changes.
         var reportedSeriesPointList = new List<SeriesPoint>();
         var computedSeriesPointList = new List<SeriesPoint>();


         // ToArray snapshots the values because report threads add and remove entries while this
         // runs on the UI thread, and the per-tag catch keeps one failing tag from blanking the
         // frame.
         foreach (var epcInfo in _locationEpcDictionary.Values.ToArray())
         {
            try
            {
               // Hidden tags still have their queues dequeued below; only their points are left
               // out.
               var isTagActive = IsTagActive(epcInfo);

               // Select all reported locations if enabled
               if (_pointDisplayType == PointDisplayType.DisplayAllReportedAndComputedPositions ||
                  _pointDisplayType == PointDisplayType.DisplayAllReportedPositions)
               {
                  // Iterate through all the reader points
                  foreach (var readerPoint in epcInfo.ReaderPoints.Values)
                  {
                     // Every reader point's queue advances each frame; it is drawn at its
                     // Coordinate only if the tag is active and the point is marked visible, i.e.
                     // it was not inside a keep-out area.
                     readerPoint.DequeueReportedPosition();
                     if (isTagActive && readerPoint.IsVisible)
                     {
                        var seriesPoint = new SeriesPoint(readerPoint.Coordinate.X, readerPoint.Coordinate.Y,
                           readerPoint, readerPoint.PointColor);
                        reportedSeriesPointList.Add(seriesPoint);
                     }
                  }
               }

               // When in point display view: Select individual computed position if enabled
               if (_pointDisplayType == PointDisplayType.DisplayAllReportedAndComputedPositions ||
                   _pointDisplayType == PointDisplayType.DisplayOnlyComputedPosition)
               {
                  // Smoothing happens inside the EPC info, using the time derived in Start. The
                  // point is drawn at DisplayX/DisplayY only if a current computed position
                  // exists.
                  epcInfo.DequeueComputedPosition(_enableSmoothMovement, _smoothMovementTimeMilliseconds);
                  if (isTagActive && epcInfo.IsVisible && epcInfo.CurrentComputedPosition != null)
                  {
                     var computedSeriesPoint = new SeriesPoint(epcInfo.DisplayX, epcInfo.DisplayY, epcInfo,
                        epcInfo.PointColor);
                     computedSeriesPointList.Add(computedSeriesPoint);
                  }
               }
            }
            catch (Exception ex)
            {
               Log("TagProcessor, UpdateUI Exc - " + ex.Message);
            }
         }
         // Replacing Points and then invalidating makes the chart redraw with exactly this frame's
         // points.
         _reportedTagsSeries.Points = reportedSeriesPointList.ToArray();
         _computedTagsSeries.Points = computedSeriesPointList.ToArray();
         _reportedTagsSeries.InvalidateData();
         _computedTagsSeries.InvalidateData();

         if (_isRunning)
         {
            Log($"TagProcessor::UpdateUI, REPPOINTS{_reportedTagsSeries.Points.Count()}" +
                  $", COMPPOINTS{_computedTagsSeries.Points.Count()}");
         }

         UIEndUpdate();
      }

      /// <summary>
      /// Clears the series synchronously on the dispatcher because they belong to the UI thread,
      /// then empties the shared dictionary so that UpdateUI and the heatmap see no tags. Both
      /// series must already exist, so Init has to have run.
      /// </summary>
      private void ProcessCleanup()
      {
         _dispatcherWrapper.Invoke(() =>
          {
             UIBeginUpdate();

             _reportedTagsSeries.Clear();
             _reportedTagsSeries.InvalidateData();

             _reportedTagsSeries.Points = null;

             _computedTagsSeries.Clear();
             _computedTagsSeries.InvalidateData();

             _computedTagsSeries.Points = null;

             UIEndUpdate();
          });

         _locationEpcDictionary.Clear();
      }

      /// <summary>
      /// Updates Tag dictionary based on new tag location information.
      /// If tag is not in dictionary, adds Tag and reader to dictionaries.
      /// If tag and reader is in dictionary, then sets a new estimated tag position.
      /// If new tag, then adds to dictionaries.
      /// </summary>
      /// <param name="tagReport"> Tag Report info</param>
      private void ProcessTagEntryAndUpdate(LocationTagReport tagReport)
      {
         // Records whether the EPC was known before this report. Only known tags get a
         // movement-threshold check, since a new tag has no earlier computed position.
         bool isTagPresentInEpcDictionary = false;
         var epc = tagReport.Epc.ToString();
         // This one data source object serves as hostname source, reader-point key and algorithm
         // key; if it has been collected, all three are null.
         var locDataSource = GetIDataSource(tagReport.DataSource) as ILocationDataSource;
         var reader = locDataSource as IReader;
         var hostname = locDataSource?.Hostname;

         try
         {
            // Three cases: a known tag and known reader updates the reported position; a known tag
            // with a new reader adds a reader point; an unknown tag gets new info, which enters
            // the dictionary only if its first reader point is added.
            if (_locationEpcDictionary.TryGetValue(epc, out var epcInfo))
            {
               isTagPresentInEpcDictionary = true;
               if (epcInfo.ReaderPoints.TryGetValue(reader, out var readerPoint))
               {
                  //Tag and Reader exists in the dictionary. Now update the tag position.
                  ProcessTagUpdate(tagReport, epcInfo);
               }
               else
               {
                  Log(tagReport.Timestamp, tagReport.TimestampHost, $".ProcessTagEntryAndUpdate({hostname})" +
                     $" - TAG({tagReport.ReportType}) EPC({epc}) READCOUNT({tagReport.ReadCount}) :" +
                     $" X {tagReport.LocationXCentimeter}, Y {tagReport.LocationYCentimeter}. " +
                     $"TOT TAG {_locationEpcDictionary.Count()} ");
                  AddReaderPointInfo(epcInfo, tagReport);
               }
            }
            else
            {
               //New tag. Add it to dictionary.
               epcInfo = new LocationEPCInfo();
               // When the add fails, the tag stays out of the dictionary and the TOI summary is
               // not touched.
               if (AddReaderPointInfo(epcInfo, tagReport))
               {
                  ProcessTOIFileInfo(epc, true);
                  _locationEpcDictionary.TryAdd(tagReport.Epc.ToString(), epcInfo);

                  Log(tagReport.Timestamp, tagReport.TimestampHost, $"_ProcessTagEntryAndUpdate({hostname}) - TAG({tagReport.ReportType}) EPC({epc}) " +
                     $"READCOUNT({tagReport.ReadCount}) : X {tagReport.LocationXCentimeter} ," +
                     $"{tagReport.LocationYCentimeter}. TOT TAG {_locationEpcDictionary.Count()} ");
               }
            }

            // Only data sources that expose an SDK Settings configuration take part here; others
            // go straight to the algorithm.
            var readerWithConfig = locDataSource as ILocationDataSource<Settings>;
            if (readerWithConfig != null)
            {
               Settings config = readerWithConfig.Configuration.Content;

               // When the reader's configuration has diagnostic reports enabled and metrics have
               // been seen for it, its compute window and last cycle duration are copied onto the
               // reader before its read is added to the algorithm.
               if (config.SpatialConfig.Location.DiagnosticReportEnabled && 
                   config.SpatialConfig.Location.DiagnosticReportEnabled &&
                   _endOfCycleMetricsByReader.ContainsKey(reader))
               {
                  reader.ComputeWindowSeconds = config.SpatialConfig.Location.ComputeWindowSeconds;
                  reader.LastCycleDurationMicroSeconds = _endOfCycleMetricsByReader[reader].previous_cycle_duration_us;
               }
            }

            // Add to location algorithm
            var computedPosition = _locationAlgorithm.AddRead(reader, tagReport.ToLocationReport());

            // The algorithm has already received this read. A zero read count is then handled as
            // an exit, removing the reader's point and algorithm read instead of queuing a
            // computed position.
            if (tagReport.ReadCount == 0)
            {
               ProcessTagExit(tagReport);
            }
            else
            {
               // Add computed Position (which includes time we estimated it).  Pipe the updates through the EPCInfo
               // since it's doing the smoothing.
               bool isWithinMovementThreshold = false;
               if (isTagPresentInEpcDictionary)
               {
                  isWithinMovementThreshold = IsWithinMovementThresholdLimit(epcInfo, computedPosition.Position.X, computedPosition.Position.Y);
               }
               // A position is visible only if it is outside every keep-out area and within the
               // confidence cutoff. The && short-circuits, so a position inside a keep-out area is
               // not added to the tag's confidence sum, and the keep-out check may also move the
               // position.
               var isVisible = !ProcessTagKeepOutAreas(computedPosition) && IsTagWithinConfidenceThreshold(epcInfo, computedPosition);
               epcInfo.EnqueueComputedPosition(computedPosition, isVisible,
                  isWithinMovementThreshold);
            }
         }
         catch (Exception Ex)
         {
            Log("ProcessTagEntryAndUpdate, Exc(" + Ex.StackTrace);
         }
      }

      // Logic to determine if currentCentimeter position is too close to the last computedPosition center
      private bool IsWithinMovementThresholdLimit(LocationEPCInfo epcInfo, float LocationXCentimeter, float LocationYCentimeter)
      {
         bool isWithin = false;
         // When disabled, this is always false, so every computed position counts as movement.
         // With a 30 cm threshold, a 25 cm jump gives true and a 35 cm jump gives false.
         if (_enableMovementThreshold)
         {
            var distance = epcInfo.GetDistanceTo(LocationXCentimeter, LocationYCentimeter);
            if (distance <= _movementThresholdCentimeter)
            {
               isWithin = true;
            }
         }

         return isWithin;
      }

      /// <summary>
      /// This function checks whether the tags position is within the 
      /// user defined keep out area rectangles
      /// </summary>
      /// <param name="computedPosition"></param> computed position of the tag
      /// <returns></returns> true if the position is within user defined area.
      private bool ProcessTagKeepOutAreas(CalculatedPosition computedPosition)
      {
         var isWithin = false; // it is out of area by default
         if (!_keepOutAreasEnabled)
            return isWithin;

         var computedLocation = new Point(computedPosition.Position.X,
            computedPosition.Position.Y);

         // IsWithinAnyAreaEx can rewrite the point through ref. The adjusted point is written back
         // into the computed position only when it is reported outside every area.
         isWithin = _keepOutAreas.IsWithinAnyAreaEx(ref computedLocation, 20);

         if (!isWithin)
         {
            // Converting back to Vector2 narrows the coordinates to float.
            computedPosition.Position = new Vector2((float)computedLocation.X, (float)computedLocation.Y);
         }

         return isWithin;
      }

      /// <summary>
      /// Applies the same rule to reported coordinates, writing back through the ref parameters so
      /// that callers queue the possibly adjusted position.
      /// </summary>
      private bool ProcessTagKeepOutAreas(ref double locationXCentimeter, ref double locationYCentimeter)
      {
         var isWithin = false; // it is out of area by default
         if (!_keepOutAreasEnabled)
            return isWithin;

         var reportedPosition = new Point(locationXCentimeter, locationYCentimeter);

         isWithin = _keepOutAreas.IsWithinAnyAreaEx(ref reportedPosition, 20);

         if (!isWithin)
         {
            locationXCentimeter = reportedPosition.X;
            locationYCentimeter = reportedPosition.Y;
         }

         return isWithin;
      }

      /// <summary>
      /// Removes the Tag location of the given reader from the dictionary.
      /// </summary>
      /// <param name="tagReport"></param>
      private void ProcessTagExit(LocationTagReport tagReport)
      {
         // Removes only this reader's point for the EPC; the tag itself leaves the dictionary when
         // no reader points remain.
         var reader = GetIDataSource(tagReport.DataSource) as IReader;
         var epc = tagReport.Epc.ToString();

         RemoveReaderEPCPoint(reader, epc);
      }

      /// <summary>
      /// Obtains the status of Toi file of the given tag
      /// if the tag is Stray Tag, it obtains the status of Stray tags visibility
      /// </summary>
      /// <param name="epcInfo"></param>
      /// <returns></returns>
      private bool IsTagActive(LocationEPCInfo epcInfo)
      {
         // get the display status of current tag
         var epc = epcInfo.ReaderPoints.Values.Count > 0 ? epcInfo.ReaderPoints.Values.First().Epc : "";
         // The EPC comes from any reader point, since every point under an EPC entry was created
         // with that EPC. A tag with no reader points left counts as active.
         if (epc.Length == 0)
         {
            //no EPC so just return TRUE
            return true;
         }

         var isActive = false;
         // Tags listed in a TOI file follow that file's on/off state; all other tags follow the
         // single stray-tag toggle.
         if (_epcTOIInfoMap.TryGetValue(epc, out var toiInfo))
         {
            isActive = _toiFileSummaryInfo.GetTOIFileActiveStatus(toiInfo.TOIFilename);
         }
         else
         {
            // This is a STRAY Tag. Obtain its visibility status from the user interface
            isActive = _toiFileSummaryInfo.IsStrayTagsActive;
         }

         return isActive;
      }

      /// <summary>
      /// Keeps the TOI summary in step with the dictionary. A TOI tag reports its file, whether it
      /// was added or removed, and the current total; a stray tag only updates the total.
      /// </summary>
      private void ProcessTOIFileInfo(string epc, bool isTagAdded)
      {
         if (_epcTOIInfoMap.TryGetValue(epc, out var toiInfo))
         {
            _toiFileSummaryInfo.SetFileInfoSummary(toiInfo.TOIFilename, isTagAdded, _locationEpcDictionary.Count);
         }
         else
         {
            // This is a STRAY Tag. 
            _toiFileSummaryInfo.TotalNoOfTagsRead = _locationEpcDictionary.Count;
         }
      }

      /// <summary>
      /// Updates Tag location to given reader in dictionary.
      /// </summary>
      /// <param name="tagReport"></param>
      /// <param name="epcInfo"></param>
      private void ProcessTagUpdate(LocationTagReport tagReport, LocationEPCInfo epcInfo)
      {
         // Called only when this reader's point already exists, so the ReaderPoints[r] lookups
         // below find it.
         var epc = tagReport.Epc.ToString();
         var dataSource = GetIDataSource(tagReport.DataSource);

         IReader r = dataSource as IReader;

         Log(tagReport.Timestamp, tagReport.TimestampHost, "ProcessTagUpdate(" + dataSource.Hostname + ")" +
            string.Format($" - TAG({tagReport.ReportType}) EPC({epc}) READCOUNT({tagReport.ReadCount}) :") +
            string.Format($" X {epcInfo.ReaderPoints[r].Coordinate.X} -> {tagReport.LocationXCentimeter},") +
            string.Format($" Y {epcInfo.ReaderPoints[r].Coordinate.Y} -> {tagReport.LocationYCentimeter}. ") +
            string.Format($"TOT TAG {_locationEpcDictionary.Count()} "));

         double locationXCm = tagReport.LocationXCentimeter;
         double locationYCm = tagReport.LocationYCentimeter;

         // The reported position is keep-out adjusted before queuing, and the outside-area flag is
         // queued alongside it.
         var isPointOutsideKeepOutArea = !ProcessTagKeepOutAreas(ref locationXCm, ref locationYCm);

         epcInfo.ReaderPoints[r].EnqueueReportedPosition(new Point(locationXCm, locationYCm),
            isPointOutsideKeepOutArea);

         // Refreshes the total so that the summary reflects tags added or removed since its last
         // update.
         _toiFileSummaryInfo.TotalNoOfTagsRead = _locationEpcDictionary.Count;
      }

      /// <summary>
      /// Adds reader in dictionary with location for given tag.
      /// </summary>
      /// <param name="epcInfo"></param>
      /// <param name="tagReport"></param>
      /// <returns></returns>
      private bool AddReaderPointInfo(LocationEPCInfo epcInfo, LocationTagReport tagReport)
      {
         try
         {
            // Builds a reader point from the report's coordinates after keep-out adjustment,
            // colored by the tag's TOI entry or by the stray color.
            double locationXCm = tagReport.LocationXCentimeter;
            double locationYCm = tagReport.LocationYCentimeter;
            var isPointOutsideKeepOutArea = !ProcessTagKeepOutAreas(ref locationXCm, ref locationYCm);

            var dataSource = GetIDataSource(tagReport.DataSource);
            var reader = dataSource as IReader;

            var epc = tagReport.Epc.ToString();
            // Reader holds the data source itself, while the dictionary key below is the same
            // object cast to IReader.
            var readerPoint = new ReaderPointInfo
            {
               Reader = dataSource,
               Epc = epc,
               PointColor = GetEPCColor(epc),
               Coordinate = new Point(locationXCm, locationYCm),
               IsVisible = isPointOutsideKeepOutArea
            };

            // Besides setting Coordinate, the first position is queued just like later updates.
            readerPoint.EnqueueReportedPosition(readerPoint.Coordinate, isPointOutsideKeepOutArea);

            // If this reader already has a point, TryAdd keeps the existing one and the method
            // still returns true.
            epcInfo.ReaderPoints.TryAdd(reader, readerPoint);
         }
         catch (Exception Ex)
         {
            Log("AddReaderPointInfo, Exc(" + Ex.StackTrace + ")");
            // Returning false keeps a new tag out of the dictionary.
            return false;
         }

         return true;
      }

      private Color GetEPCColor(string epc)
      {
         // A null or empty EPC gets a transparent color.
         if (string.IsNullOrEmpty(epc))
         {
            return Colors.Transparent;
         }

         var color = Colors.LightGray;
         try
         {
            // TOI tags take their file's color; stray tags parse the configured color string,
            // starting from LightGray when that string is null.
            if (!_epcTOIInfoMap.TryGetValue(epc, out var toiInfo))
            {
               color = Colors.LightGray;
               if (_strayTagColor != null)
               {
                  color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(_strayTagColor);
               }
            }
            else
            {
               color = toiInfo.TagColor;
            }
         }
         catch (Exception)
         {
            // An unparsable stray color string falls back to LightGray instead of failing the
            // reader point.
            color = Colors.LightGray;
         }

         return color;
      }

      /// <summary>
      /// All three conditions must hold: the EPC is known, this reader has a point, and the removal
      /// succeeds. Removing the last reader point also drops the EPC's computed positions and the
      /// EPC itself, then reports a removal to the TOI summary. The algorithm read is removed on
      /// every successful reader removal.
      /// </summary>
      private void RemoveReaderEPCPoint(IReader reader, string epc)
      {
         try
         {
            if (_locationEpcDictionary.TryGetValue(epc, out var epcInfo)
              && epcInfo.ReaderPoints.TryGetValue(reader, out var readerPointInfo)
              && epcInfo.ReaderPoints.TryRemove(reader, out var removedPoint))
            {
               if (epcInfo.ReaderPoints.Count <= 0)
               {
                  // Remove old computed positions
                  epcInfo.RemoveAllComputedPositions();

                  // Totally remove EPC from epcDictionary
                  if (_locationEpcDictionary.TryRemove(epc, out epcInfo))
                  {
                     ProcessTOIFileInfo(epc, false);
                  }
               }

               // Remove the time period from our algorithm
               _locationAlgorithm.RemoveRead(epc, reader);

               Log("Removed EPC(" + epc + ", Reader(" + reader.Identifier + "))");

            }
         }
         catch (Exception)
         {
            // Must have already been removed - ignore
         }
      }


      /// <summary>
      /// Load the color specific to the TOI tag
      /// for display in the chart
      /// </summary>
      private void LoadEpcColorMap()
      {
         // Builds a fresh map on the thread pool and swaps it in with a single reference
         // assignment, so readers of _epcTOIInfoMap see either the old map or the new one, never a
         // half-filled one.
         Task.Run(() =>
          {
             var epcTOIInfoMap = new Dictionary<string, EpcTOIInfo>();

             foreach (var enabledTag in _enabledTagOfInterestManager.EnabledTagsOfInterest)
             {
                foreach (var tag in enabledTag.TagsOfInterest.Tags)
                {
                   var epcString = tag.Epc.ToString();
                   // An EPC listed in several enabled TOI files keeps the entry from the last file
                   // enumerated.
                   epcTOIInfoMap[epcString] = new EpcTOIInfo()
                   {
                      TOIFilename = enabledTag.TagsOfInterest.Name,
                      TagColor = tag.Color
                   };
                }
             }

             _epcTOIInfoMap = epcTOIInfoMap;
          });
      }

      /// <summary>
      /// Returns null when the weakly referenced data source has been collected; callers cast the
      /// result and pass it on.
      /// </summary>
      private IDataSource GetIDataSource(WeakReference<IDataSource> wkrefDataSource)
      {
         IDataSource target;
         wkrefDataSource.TryGetTarget(out target);

         return target;
      }

      /// <summary>
      /// Adds this confidence to the tag's running sum and sorts all tags ascending by average
      /// confidence. The tag is kept if its average is at least that of the tag at index
      /// floor(count × fraction). With 10 tags at 25%, the index is 2, so the two lowest are hidden
      /// and ties with the cutoff stay. At 100%, the index equals the count and the tag is hidden;
      /// when the feature is disabled, the result is true.
      /// </summary>
      public bool IsTagWithinConfidenceThreshold(LocationEPCInfo epcInfo, CalculatedPosition computedPosition)
      {
         if (!_excludeLowConfidenceTags)
            return true;

         bool isTagWithinConfidenceThreshold = false;

         epcInfo.AddConfidenceSum(computedPosition.Confidence);

         if (_locationEpcDictionary.Count > 0)
         {
            // Sorting a copy leaves the dictionary unchanged; the tag being checked is in the
            // list, so it also competes against its own average.
            var allTags = _locationEpcDictionary.Values.ToList();
            allTags.Sort((LocationEPCInfo epcInfo1, LocationEPCInfo epcInfo2) =>
            {
               // compare smaller number to larger number
               return epcInfo1.AverageConfidenceSum.CompareTo(epcInfo2.AverageConfidenceSum);
            });

            // quick way to get rid of low confidence percent from all tags (Also round down so 2.8 = 2 instead of round up)
            int confidenceIndex = (int)Math.Floor(_locationEpcDictionary.Count * _excludeLowConfidencePercent);

            // confidenceIndex must be less than total tag count, otherwise no tags will be shown at all...This is a catch
            if (confidenceIndex < allTags.Count)
            {
               // if current tag's average confidence is larger or eqaul than the "confidenceIndex" from ordered list it is kept
               isTagWithinConfidenceThreshold = epcInfo.AverageConfidenceSum >= allTags[confidenceIndex].AverageConfidenceSum;
            }
         }

         // Also false when the dictionary is empty.
         return isTagWithinConfidenceThreshold;
      }

      private void Log(string message)
      {
      }

      /// <summary>
      /// The timestamps are accepted, but only the message is passed on.
      /// </summary>
      private void Log(DateTime tagReportTime, DateTime tagReportHostTime, string message)
      {
         Log(message);
      }

      private void RemoveLines(LocationEPCInfo epcInfo, ReaderPointInfo pointInfo)
      {
         foreach (var r in epcInfo.ReaderPoints)
         {
            var p = r.Value;
            if (p.TagLines != null)
            {
               // Collect all lines that reference the given point
               var removeTheseLines = new List<LineInfo>();

               foreach (var item in p.TagLines)
               {
                  if ((item.Point1 == pointInfo) || (item.Point2 == pointInfo))
                  {
                     removeTheseLines.Add(item);
                  }
               }

               // Now iterate and just remove the known points
               foreach (var rr in removeTheseLines)
               {
                  p.TagLines.Remove(rr);
               }
            }
         }
      }

      #region IProcessTag Members

      /// <summary>
      /// The same dictionary is handed to the heatmap in Init; it is keyed by EPC string, and each
      /// entry holds the tag's reader points and computed positions.
      /// </summary>
      public ConcurrentDictionary<string, LocationEPCInfo> LocationEpcDictionary { get { return _locationEpcDictionary; } }

      #endregion

      # region members
      /// <summary>
      /// Guards report processing in ReceiveTagReportAndSignal; no other member here takes it.
      /// </summary>
      private readonly object _locationDataSyncLock = new object();
      private readonly ConcurrentDictionary<string, LocationEPCInfo> _locationEpcDictionary =
          new ConcurrentDictionary<string, LocationEPCInfo>();

      /// <summary>
      /// Created in Init and repopulated every frame by UpdateUI; the tooltip code tells the two
      /// series apart by reference.
      /// </summary>
      private FreeformPointLineSeries _reportedTagsSeries;
      private FreeformPointLineSeries _computedTagsSeries;

      /// <summary>
      /// Subscribed for diagnostics in Start and unsubscribed in Stop.
      /// </summary>
      private ILocationDataSourceManager _dataSourceManager;
      private ITOIFileSummaryProcess _toiFileSummaryInfo;

      private ILocationView _locationView;

      private ITagLogManager _tagLogManager;
      #endregion
   }
}
