// Stand-in for the chart library's XY series, written from the calls this program makes: a point series (its
// points drawn as shapes, the nearest point to a coordinate, mouse-over events, event markers) and an intensity
// grid whose point colours come from a value-range palette and which the chart draws as a bitmap over its range.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Wpf.SemibindableCharting.Titles;

namespace Arction.Wpf.SemibindableCharting.SeriesXY
{
    public struct SeriesPoint
    {
        public double X;
        public double Y;
        public object Tag;
        public Color PointColor;

        public SeriesPoint(double x, double y, object tag, Color color)
        {
            X = x;
            Y = y;
            Tag = tag;
            PointColor = color;
        }
    }

    public class FreeformPointLineSeries
    {
        public event MouseEventHandler MouseOverOn;
        public event MouseEventHandler MouseOverOff;

        public SeriesTitle Title { get; } = new SeriesTitle();

        /// <summary>Held only: no line is drawn between the points.</summary>
        public bool LineVisible { get; set; } = true;

        public bool PointsVisible { get; set; }

        public PointsType PointsType { get; set; }

        public PointShapeStyle PointStyle { get; } = new PointShapeStyle();

        public PointColoringTarget IndividualPointColoring { get; set; }

        /// <summary>With PointCountLimitEnabled only the last PointCountLimit points are drawn and searched.</summary>
        public int PointCountLimit { get; set; }

        public bool PointCountLimitEnabled { get; set; }

        public bool ShowInLegendBox { get; set; } = true;

        public bool MouseInteraction { get; set; } = true;

        public MouseOverHighlight MouseHighlight { get; set; }

        public SeriesEventMarkerCollection SeriesEventMarkers { get; set; } = new SeriesEventMarkerCollection();

        public SeriesPoint[] Points { get; set; }

        internal LightningChartUltimate Chart { get; set; }

        /// <summary>Index of the first point drawn.</summary>
        internal int First => Points == null || !PointCountLimitEnabled ? 0 : Math.Max(0, Points.Length - PointCountLimit);

        public void Clear() => Points = Array.Empty<SeriesPoint>();

        public void InvalidateData() => Chart?.InvalidateVisual();

        /// <summary>The drawn point nearest to a chart coordinate; false when none is drawn.</summary>
        public bool SolveNearestDataPointByCoord(int x, int y, out double nearestX, out double nearestY, out int nearestIndex)
        {
            nearestIndex = Nearest(new Point(x, y), out _);
            nearestX = nearestIndex < 0 ? 0 : Points[nearestIndex].X;
            nearestY = nearestIndex < 0 ? 0 : Points[nearestIndex].Y;
            return nearestIndex >= 0;
        }

        internal int Nearest(Point coordinate, out double distance)
        {
            var index = -1;
            distance = double.MaxValue;
            var view = Chart?.ViewXY;
            if (Points == null || view == null || view.XAxes.Count == 0 || view.YAxes.Count == 0) return index;
            for (var i = First; i < Points.Length; i++)
            {
                var d = (new Point(view.XAxes[0].CoordOf(Points[i].X), view.YAxes[0].CoordOf(Points[i].Y)) - coordinate).Length;
                if (d < distance)
                {
                    distance = d;
                    index = i;
                }
            }
            return index;
        }

        internal void RaiseMouseOver(bool on, MouseEventArgs e) => (on ? MouseOverOn : MouseOverOff)?.Invoke(this, e);
    }

    public struct IntensityPoint
    {
        public double Value;
        public Color Color;
    }

    public class IntensityGridSeries
    {
        private double[] _colouredValues;

        public ContourLineTypeXY ContourLineType { get; set; }

        public SurfaceWireframeType WireframeType { get; set; }

        public IntensitySeriesOptimization Optimization { get; set; }

        /// <summary>Data[x, y]: x from the range's minimum X to its maximum, y likewise.</summary>
        public IntensityPoint[,] Data { get; set; }

        public bool MouseInteraction { get; set; } = true;

        public bool PixelRendering { get; set; }

        public IntensityFillStyle Fill { get; set; }

        public ValueRangePalette ValueRangePalette { get; set; }

        public bool ShowInLegendBox { get; set; } = true;

        internal Rect Range { get; private set; }

        internal LightningChartUltimate Chart { get; set; }

        public void SetRangesXY(double minX, double maxX, double minY, double maxY) =>
            Range = new Rect(new Point(minX, minY), new Point(maxX, maxY));

        /// <summary>
        /// Redraws the grid. When any point's Value changed since the last call, every point's Color is set from the
        /// palette; otherwise the colours are kept as the caller left them (so a caller can fade them).
        /// </summary>
        public void InvalidateData()
        {
            if (Data != null && ValueRangePalette != null && ValuesChanged())
            {
                for (var x = 0; x < Data.GetLength(0); x++)
                    for (var y = 0; y < Data.GetLength(1); y++)
                        Data[x, y].Color = ValueRangePalette.ColorOf(Data[x, y].Value);
            }
            Chart?.InvalidateVisual();
        }

        /// <summary>The grid as a bitmap, row 0 at the range's maximum Y.</summary>
        internal BitmapSource Image()
        {
            if (Data == null || Data.Length == 0) return null;
            int width = Data.GetLength(0), height = Data.GetLength(1);
            var pixels = new int[width * height];
            for (var x = 0; x < width; x++)
                for (var y = 0; y < height; y++)
                {
                    var c = Data[x, y].Color;
                    pixels[(height - 1 - y) * width + x] = c.A << 24 | c.R << 16 | c.G << 8 | c.B;
                }
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, pixels, width * 4);
        }

        private bool ValuesChanged()
        {
            var changed = _colouredValues == null || _colouredValues.Length != Data.Length;
            if (changed) _colouredValues = new double[Data.Length];
            var i = 0;
            foreach (var point in Data)
            {
                changed |= _colouredValues[i] != point.Value;
                _colouredValues[i++] = point.Value;
            }
            return changed;
        }
    }

    /// <summary>Intensity palette: a value at or under the first step's MaxValue takes its colour, one above the last
    /// step's takes the last colour, and one between two steps a colour interpolated between theirs.</summary>
    public class ValueRangePalette : IDisposable
    {
        public ValueRangePalette(IntensityGridSeries series) { }

        public List<PaletteStep> Steps { get; } = new List<PaletteStep>();

        public PaletteType Type { get; set; }

        /// <summary>Held only: values under the first step take its colour.</summary>
        public double MinValue { get; set; }

        public bool ShowMinValueLegendLabel { get; set; }

        public void Dispose() => Steps.Clear();

        internal Color ColorOf(double value)
        {
            if (Steps.Count == 0) return Colors.Transparent;
            var upper = Steps.FindIndex(step => value <= step.MaxValue);
            if (upper < 0) return Steps[Steps.Count - 1].Color;
            if (upper == 0) return Steps[0].Color;
            PaletteStep low = Steps[upper - 1], high = Steps[upper];
            var t = (value - low.MaxValue) / (high.MaxValue - low.MaxValue);
            byte Mix(byte a, byte b) => (byte)Math.Round(a + (b - a) * t);
            return Color.FromArgb(Mix(low.Color.A, high.Color.A), Mix(low.Color.R, high.Color.R), Mix(low.Color.G, high.Color.G),
                Mix(low.Color.B, high.Color.B));
        }
    }

    public class PaletteStep : IDisposable
    {
        public PaletteStep(ValueRangePalette palette, Color color, double maxValue)
        {
            Color = color;
            MaxValue = maxValue;
        }

        public Color Color { get; set; }

        public double MaxValue { get; set; }

        public void Dispose() { }
    }
}
