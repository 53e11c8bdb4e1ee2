/*
 * Builds a 200 by 200 heat grid from tracked positions and shows it in an Arction intensity grid
 * series. Init creates and styles the series and its palette. Start launches a background task. On
 * each pass the task takes one computed position per dictionary entry and adds a Gaussian bump for
 * every point at every grid node in parallel. It then publishes the finished grid under a lock and
 * sets an auto-reset signal. UpdateUI, called once per frame, either copies the newest grid into
 * the series or fades the existing colours. Passing false to UpdateUI cancels the task, waits for
 * it to end and raises UnregisterCompositionTargetRendering.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using BrasaZa.UI.Infrastructure.Interfaces;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace BrasaZa.Location.Wpf
{
    internal class LocationHeatmap : IHeatmap
    {
        #region Const

        /// <summary>
        /// Grid nodes per axis. The series Data and both weight arrays are this size squared, so
        /// work per pass grows quadratically with it and linearly with the number of points.
        /// </summary>
        private const int HeatmapSize = 200;
        /// <summary>
        /// Becomes the palette MinValue, below the first step's value of 0.
        /// </summary>
        private const double PaletteStepValMin = -50;

        #endregion Const

        #region Private Members

        // Heatmap Parameters
        private uint _persistance;
        /// <summary>
        /// The background task reads these bounds on every pass without locking, so a SetRange call
        /// takes effect on the next pass.
        /// </summary>
        private double _minX;
        private double _maxX;
        private double _minY;
        private double _maxY;
        /// <summary>
        /// Peak contribution of one point before intensity is added. Init sets it from the palette
        /// steps: (100 - 0) / 5 = 20.
        /// </summary>
        private double _amplitude;
        /// <summary>
        /// Time of the last redraw that had a positive value. default(DateTime) means none yet,
        /// which forces the next frame to redraw.
        /// </summary>
        private DateTime _lastUpdateTime;

        // Heat Series
        private IntensityGridSeries _heatSeries;

        // Reader-Point Info
        private ConcurrentDictionary<string, LocationEPCInfo> _locationEpcDictionary;

        // Processing Thread
        private readonly object _heatmapLock = new object();
        private CancellationTokenSource _cts;
        private Task _processTask;
        /// <summary>
        /// Set by the worker each time it publishes a grid. LockAndTryGet consumes the signal, so
        /// each publication is picked up at most once.
        /// </summary>
        private readonly EventWaitHandle _signalRefresh = new EventWaitHandle(false, EventResetMode.AutoReset);
        private readonly ParallelOptions _parallelOptions = new ParallelOptions();
        /// <summary>
        /// Points for the current pass, shared by every parallel iteration.
        /// </summary>
        private Point[] _dataPoints;
        /// <summary>
        /// Grid last taken by the UI. It is null before the first pickup and after Stop, and a null
        /// grid is drawn as all zeros.
        /// </summary>
        private double[,] _updateHeatmapWeight;
        /// <summary>
        /// Grid last published by the worker. It is replaced whole each pass rather than edited in
        /// place.
        /// </summary>
        private double[,] _heatmapWeight = new double[HeatmapSize, HeatmapSize];
        private readonly StringBuilder _logBuffer = new StringBuilder();
        /// <summary>
        /// True when this frame redraws from grid data; false when it only fades.
        /// </summary>
        private bool _isTimeElapsed = true;
        /// <summary>
        /// Stays true only while every value written so far is at most 0. While it is true, every
        /// frame redraws regardless of persistence.
        /// </summary>
        private bool _isAllTransparent = true;

        // UI 
        private Action UIBeginUpdate { get; set; }
        private Action UIEndUpdate { get; set; }

        #endregion Private Members

        #region Event Handlers
        /// <summary>
        /// Raised by Stop after the worker has ended, so the owner can detach the per-frame handler
        /// that calls UpdateUI.
        /// </summary>
        public event Action UnregisterCompositionTargetRendering;
        #endregion Event Handlers

        #region Public Methods

        public bool IsHeatmapProcessing { get; private set; }

        /// <summary>
        /// Must run before Start or ResetHeatmap, which use the series and both callbacks. After
        /// the add, the series used from then on is the one at index 0 of the collection.
        /// </summary>
        public void Init(double minX, double maxX, double minY, double maxY, ConcurrentDictionary<string, LocationEPCInfo> locationEpcDictionary, IntensityGridSeriesCollection heatSeriesCollection, Action uiBeginUpdate, Action uiEndUpdate)
        {
            UIBeginUpdate = uiBeginUpdate;
            UIEndUpdate = uiEndUpdate;
            _locationEpcDictionary = locationEpcDictionary;

            SetRange(minX, maxX, minY, maxY);

            _heatSeries = new IntensityGridSeries
            {
                ContourLineType = ContourLineTypeXY.None,
                WireframeType = SurfaceWireframeType.None,
                Optimization = IntensitySeriesOptimization.SpeedOverQualityDithered,
                Data = new IntensityPoint[HeatmapSize, HeatmapSize]
            };
            // Gives the series the same world range as the grid nodes, so Data[i, j] lines up with
            // node (i, j).
            _heatSeries.SetRangesXY(minX, maxX, minY, maxY);
            _heatSeries.MouseInteraction = false;
            _heatSeries.PixelRendering = false;
            _heatSeries.Fill = IntensityFillStyle.Palette;
            _heatSeries.ValueRangePalette?.Dispose();
            _heatSeries.ValueRangePalette = CreatePalette(_heatSeries);
            heatSeriesCollection.Add(_heatSeries);
            _heatSeries = heatSeriesCollection[0];
            _heatSeries.ShowInLegendBox = false;

            // Amplitude is obtained from the (Max - Min) of the palette step values
            // This (Max - Min) is divided by 5
            _amplitude = (_heatSeries.ValueRangePalette.Steps[_heatSeries.ValueRangePalette.Steps.Count - 1].MaxValue - _heatSeries.ValueRangePalette.Steps[0].MaxValue) / 5;
        }

        /// <summary>
        /// Disposes and removes the default steps, then adds four: transparent at 0, blue at 23,
        /// yellow at 66 and red at 100.
        /// </summary>
        private ValueRangePalette CreatePalette(IntensityGridSeries series)
        {
            var palette = new ValueRangePalette(series);

            foreach (var step in palette.Steps)
                step.Dispose();

            palette.Steps.Clear();
            // SetPaletteTransparency later recolours this step. The amplitude in Init uses this
            // step's MaxValue and the last step's.
            palette.Steps.Add(new PaletteStep(palette, Colors.Transparent, 0));
            palette.Steps.Add(new PaletteStep(palette, Color.FromArgb(250, 54, 140, 189), 23));
            palette.Steps.Add(new PaletteStep(palette, Color.FromArgb(250, 255, 255, 54), 66));
            palette.Steps.Add(new PaletteStep(palette, Color.FromArgb(250, 255, 71, 82), 100));
            palette.Type = PaletteType.Intensity;
            palette.MinValue = PaletteStepValMin;
            palette.ShowMinValueLegendLabel = false;

            return palette;
        }

        public void OnSettingsChanged(LocationSettings settings)
        {
            SetPaletteTransparency(settings.BlackBackground);
        }

        /// <summary>
        /// Both colours have alpha 0 and differ only in their RGB channels.
        /// </summary>
        private void SetPaletteTransparency(bool isBlackBackground)
        {
            var firstPaletteStep = _heatSeries.ValueRangePalette.Steps.ElementAt(0);

            if (isBlackBackground)
                firstPaletteStep.Color = Color.FromArgb(0, 83, 78, 82);
            else
                firstPaletteStep.Color = Colors.Transparent;
        }

        /// <summary>
        /// Clears the series first. radius is squared once here. For example, amplitude 20 and
        /// intensity 100 give a peak of 20 + 10 = 30. persistance is compared against milliseconds.
        /// </summary>
        public void Start(uint persistance, double radius, byte intensity)
        {
            ResetHeatmap();
            _persistance = persistance;
            _cts = new CancellationTokenSource();
            _parallelOptions.CancellationToken = _cts.Token;
            var radiusFactor = Math.Pow(radius, 2);
            var effectivedAML = _amplitude + intensity * .1;

            _processTask = Task.Run(() => Process(radiusFactor, effectivedAML));
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Loops with no delay until cancelled. The radius parameter arrives already squared. Each
        /// pass allocates a new array, so a grid that has already been published is never modified.
        /// </summary>
        private void Process(double radius, double effectivedAML)
        {
            try
            {
                while (!_cts.Token.IsCancellationRequested)
                {
                    _dataPoints = GetDataPoints();
                    double[,] heatmapWeight = new double[HeatmapSize, HeatmapSize];
                    // There are 199 intervals, so node 0 sits at the minimum and node 199 at the
                    // maximum. For example, a range of 0 to 19.9 gives a spacing of 0.1.
                    var nodesPeriodX = (_maxX - _minX) / (HeatmapSize - 1.0);
                    var nodesPeriodY = (_maxY - _minY) / (HeatmapSize - 1.0);

                    // i indexes X and j indexes Y. Each cell is written by only one iteration, so
                    // the += needs no lock. Cancelling the token makes Parallel.For throw
                    // OperationCanceledException.
                    Parallel.For(0, HeatmapSize, _parallelOptions,
                        i =>
                        {
                            Parallel.For(0, HeatmapSize, _parallelOptions,
                                j =>
                                {
                                    for (var k = 0; k < _dataPoints.Length; k++)
                                    {
                                        var point = _dataPoints[k];
                                        var x = _minX + i * nodesPeriodX;
                                        var y = _minY + j * nodesPeriodY;
                                        var distanceToCurrentNode = GetDistanceTo(x, y, point.X, point.Y);
                                        var weightedDistance = 0d;
                                        CalculateHeatmapValue(ref distanceToCurrentNode, ref radius, ref effectivedAML, out weightedDistance);
                                        heatmapWeight[i, j] += weightedDistance;
                                    }
                                });
                        });

                    LockAndSet(ref heatmapWeight);
                }
            }
            catch (OperationCanceledException ex)
            {
                Log("Process, Parallel operation cancelled! : " + ex.Message);
            }
            catch (Exception ex)
            {
                Log("Process, Exc : " + ex.Message + "!");
            }

            Log("LocationHeatmap::Process finished");
        }

        /// <summary>
        /// Gaussian falloff w = A·exp(-d²/r²). With A = 30 and r = 2, d = 0 gives 30 and d = 2
        /// gives about 11.0. Contributions from nearby points add together, so a cell can exceed
        /// one point's peak.
        /// </summary>
        private void CalculateHeatmapValue(ref double distanceFromNode, ref double radius, ref double effectivedAML, out double weightedDistance)
        {
            weightedDistance = effectivedAML * Math.Exp(-1 * distanceFromNode * distanceFromNode / radius);
        }

        /// <summary>
        /// Moves each entry on by one queued computed position, then reads its current one. An
        /// entry that throws is logged and skipped, so the result can hold fewer points than there
        /// are entries.
        /// </summary>
        private Point[] GetDataPoints()
        {
            var dataPoints = new List<Point>();

            foreach (var locationInfo in _locationEpcDictionary.Values.ToArray())
            {
                try
                {
                    locationInfo.DequeueComputedPosition();

                    dataPoints.Add(Converters.LocationAlgorithmConverter.ToPoint(locationInfo.CurrentComputedPosition.Position));
                }
                catch (Exception ex)
                {
                    Log("GetDataPoints Exc - " + ex.Message);
                }
            }

            Log($"GetDataPoints, Number of points = {dataPoints.Count()}");

            return dataPoints.ToArray();
        }

        private double GetDistanceTo(double x, double y, double toX, double toY)
        {
            var distance = Math.Sqrt((x - toX) * (x - toX) + (y - toY) * (y - toY));
            return distance;
        }

        /// <summary>
        /// Swaps the reference, signals the UI, then Monitor.Wait releases the lock for up to 1 ms
        /// before the worker starts its next pass.
        /// </summary>
        private void LockAndSet(ref double[,] heatmapWeight)
        {
            lock (_heatmapLock)
            {
                _heatmapWeight = heatmapWeight;
                _signalRefresh.Set();

                Monitor.Pulse(_heatmapLock);
                Monitor.Wait(_heatmapLock, 1);
            }
        }

        /// <summary>
        /// Runs between the begin and end update callbacks. IsHeatmapProcessing is true for the
        /// duration of the call.
        /// </summary>
        public void UpdateUI(bool isRunning)
        {
            IsHeatmapProcessing = true;

            if (!isRunning)
            {
                Log("UpdateHeatmap, IsRunning is false. Stopping heatmap plotting");
                Stop();

                return;
            }

            var timeDelta = DateTime.Now - _lastUpdateTime;
            // For example, with persistance 500, frames within 500 ms of the last lit redraw only
            // fade. With 0, _lastUpdateTime is never set, so every frame redraws.
            _isTimeElapsed = DateTime.MinValue == _lastUpdateTime || _isAllTransparent || timeDelta.TotalMilliseconds > _persistance;

            if (_isTimeElapsed)
            {
                // Takes a new grid only if one was signalled within 1 ms. Otherwise the previous
                // grid is written again.
                LockAndTryGet();
            }

            UIBeginUpdate();

            try
            {
                if (_isTimeElapsed == false)
                {
                    Fadeout();
                }
                else
                {
                    for (int x = 0; x < HeatmapSize; x++)
                    {
                        for (int y = 0; y < HeatmapSize; y++)
                        {
                            double heatmapValue = _updateHeatmapWeight == null ? 0 : _updateHeatmapWeight[x, y];
                            // Once any positive value appears, this flag stays false.
                            _isAllTransparent &= heatmapValue <= 0;
                            _heatSeries.Data[x, y].Value = heatmapValue;
                        }
                    }

                    if (_persistance != 0 && _isAllTransparent == false)
                    {
                        _lastUpdateTime = DateTime.Now;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("UpdateUI Exc - " + ex.Message);
            }

            if (isRunning == false)
            {
                Log("UpdateUI, IsRunning is false. Stopping heatmap plotting");
                Stop();
            }

            // Tells the chart the data changed so the series is drawn again.
            _heatSeries.InvalidateData();
            UIEndUpdate();
            IsHeatmapProcessing = false;
        }


        /// <summary>
        /// WaitOne consumes the auto-reset signal. The lock keeps the read from overlapping the
        /// worker's swap.
        /// </summary>
        private void LockAndTryGet()
        {
            if (_signalRefresh.WaitOne(1) == false)
            {
                return;
            }

            lock (_heatmapLock)
            {
                _updateHeatmapWeight = _heatmapWeight;
            }
        }

        /// <summary>
        /// Lowers the alpha of each non-transparent cell by one per call. A colour at alpha 250
        /// needs 250 frames to vanish, and the A != 0 check keeps the byte from wrapping.
        /// </summary>
        private void Fadeout()
        {
            for (int x = 0; x < HeatmapSize; x++)
            {
                for (int y = 0; y < HeatmapSize; y++)
                {
                    var heatmapColor = _heatSeries.Data[x, y].Color;

                    if (heatmapColor.A != 0)
                    {
                        var alpha = heatmapColor.A;
                        alpha--;
                        _heatSeries.Data[x, y].Color = Color.FromArgb(alpha, heatmapColor.R, heatmapColor.G, heatmapColor.B);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing if Start never ran. It waits for the task before clearing the buffers, and
        /// resets _lastUpdateTime so the next run redraws at once.
        /// </summary>
        private void Stop()
        {
            if (_processTask == null)
            {
                return;
            }

            _cts.Cancel();
            _processTask.Wait();
            UnregisterCompositionTargetRendering?.Invoke();
            _dataPoints = null;
            _updateHeatmapWeight = null;
            _heatmapWeight = null;
            IsHeatmapProcessing = false;
            _lastUpdateTime = default(DateTime);
        }


        /// <summary>
        /// Clears colour and value for every cell between the UI callbacks. It needs Init to have
        /// run.
        /// </summary>
        public void ResetHeatmap()
        {
            UIBeginUpdate();

            for (int x = 0; x < HeatmapSize; x++)
            {
                for (int y = 0; y < HeatmapSize; y++)
                {
                    _heatSeries.Data[x, y].Color = Colors.Transparent;
                    _heatSeries.Data[x, y].Value = 0;
                }
            }

            _heatSeries.InvalidateData();
            UIEndUpdate();
        }

        /// <summary>
        /// Waits only while the task status is Running. Any exception from Wait is discarded.
        /// </summary>
        public void WaitForStop()
        {
            try
            {
                if (_processTask != null && _processTask.Status == TaskStatus.Running)
                {
                    _processTask.Wait();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only stores the bounds. The series ranges are set separately in Init.
        /// </summary>
        public void SetRange(double minX, double maxX, double minY, double maxY)
        {
            _minX = minX;
            _maxX = maxX;
            _minY = minY;
            _maxY = maxY;
        }

        #endregion Private Methods

        #region Debug Methods

        private void Log(string message)
        {
        }

        /// <summary>
        /// Appends a line stamped with the time of day and the managed thread id. Passing true for
        /// flush empties the buffer.
        /// </summary>
        private void Log(string message, bool flush)
        {
            _logBuffer.AppendLine(string.Format($"[{DateTime.Now.TimeOfDay} : {Thread.CurrentThread.ManagedThreadId}] {message}"));

            if (flush)
            {
                _logBuffer.Clear();
            }
        }
        #endregion Debug Methods
    }
}
