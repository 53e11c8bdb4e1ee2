// Stand-in for the chart library's WPF control, written from the calls this program makes. The whole control is the
// graph area of its XY view: it draws, in this order, the visible map backgrounds, the intensity grids, the annotations
// drawn Behind, the point series, the other annotations and the series' event markers. It redraws on EndUpdate, a
// series' InvalidateData, an axis range change, a change to the view's collections, a resize and mouse input.
// Render options, device type and colour theme are held only. The deployment key is kept, not checked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

[assembly: XmlnsDefinition("http://schemas.arction.com/semibindablecharting/ultimate/", "Arction.Wpf.SemibindableCharting")]
[assembly: XmlnsDefinition("http://schemas.arction.com/semibindablecharting/ultimate/", "Arction.Wpf.SemibindableCharting.Axes")]
[assembly: XmlnsDefinition("http://schemas.arction.com/semibindablecharting/ultimate/", "Arction.Wpf.SemibindableCharting.Views.ViewXY")]

namespace Arction.Wpf.SemibindableCharting
{
    public delegate void ChartMessageEventHandler(ChartMessageInfo info);

    /// <summary>A message about the chart's state. The stand-in has none to report.</summary>
    public class ChartMessageInfo { }

    public class ChartRenderOptions
    {
        public RendererDeviceType DeviceType { get; set; }
    }

    public class LightningChartUltimate : FrameworkElement
    {
        private enum Drag { None, Move, Resize, Rotate }

        private const double CornerGrip = 8;

        private static string _deploymentKey;

        private readonly Dictionary<Color, Brush> _brushes = new Dictionary<Color, Brush>();
        private readonly Dictionary<(Color, double), Pen> _pens = new Dictionary<(Color, double), Pen>();
        private ViewXY _viewXY;
        private object _over;
        private AnnotationXY _pressed;
        private Drag _drag;
        private Point _downAt, _last;
        private bool _moved;
        private double _angleOffset;

        public LightningChartUltimate()
        {
            ClipToBounds = true;
            ViewXY = new ViewXY { XAxes = { new AxisX() }, YAxes = { new AxisY() } };
        }

        public event ChartMessageEventHandler ChartMessage;

        /// <summary>A left button press and release on the chart.</summary>
        public event MouseButtonEventHandler MouseClick;

        public ChartRenderOptions ChartRenderOptions { get; } = new ChartRenderOptions();

        public ColorTheme ColorTheme { get; set; }

        public ViewXY ViewXY
        {
            get => _viewXY;
            set
            {
                _viewXY = value;
                value.Chart = value.Maps.Chart = this;
                value.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
                InvalidateVisual();
            }
        }

        public static void SetDeploymentKey(string key) => _deploymentKey = key;

        /// <summary>Nothing to hold back: WPF draws the changes on its next frame.</summary>
        public void BeginUpdate() { }

        public void EndUpdate() => InvalidateVisual();

        /// <summary>A new size brings X to the view's fixed aspect before SizeChanged is raised.</summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            ViewXY?.KeepAspect();
            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A transparent background so that the whole control takes mouse input.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (!TryGetAxes(out var x, out var y)) return;
            var view = ViewXY;
            foreach (var background in view.Maps.Backgrounds.Where(b => b.Visible && b.Image != null))
                dc.DrawImage(background.Image, AxisRect(background.LongitudeMin, background.LongitudeMax, background.LatitudeMin, background.LatitudeMax));
            foreach (var grid in view.IntensityGridSeries ?? Enumerable.Empty<IntensityGridSeries>())
            {
                grid.Chart = this;
                var image = grid.Image();
                if (image != null) dc.DrawImage(image, AxisRect(grid.Range.Left, grid.Range.Right, grid.Range.Top, grid.Range.Bottom));
            }
            foreach (var annotation in view.Annotations ?? Enumerable.Empty<AnnotationXY>()) annotation.Chart = this;
            foreach (var annotation in Shown().Where(a => a.Behind)) Draw(dc, annotation);
            var series = view.FreeformPointLineSeries?.ToList() ?? new List<FreeformPointLineSeries>();
            foreach (var s in series)
            {
                s.Chart = this;
                if (s.PointsVisible) Draw(dc, s, x, y);
            }
            foreach (var annotation in Shown().Where(a => !a.Behind)) Draw(dc, annotation);
            foreach (var marker in series.SelectMany(s => s.SeriesEventMarkers ?? Enumerable.Empty<SeriesEventMarker>()).Where(m => m.Visible))
            {
                var at = new Point(x.CoordOf(marker.XValue), y.CoordOf(marker.YValue));
                var symbol = marker.Symbol;
                // Every marker symbol is drawn as an ellipse of its Width and Height whatever its
                // Shape, where the library draws the symbol's own shape.
                dc.DrawEllipse(BrushOf(symbol.Color1), PenOf(symbol.BorderColor, symbol.BorderWidth), at, symbol.Width / 2, symbol.Height / 2);
                var label = marker.Label;
                // The label is always drawn in Segoe UI at size 12; its own font is not read here,
                // unlike the library, which uses the label's font.
                if (label.Visible && !string.IsNullOrEmpty(label.Text))
                    DrawText(dc, label.Text, label.Color, 12, BrushOf(label.Fill.Color), new Rect(at, at), label.HorizontalAlign, label.VerticalAlign);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _downAt = _last = e.GetPosition(this);
            _moved = false;
            CaptureMouse();
            _pressed = HitTest(_downAt) as AnnotationXY;
            _drag = Drag.None;
            if (_pressed == null) return;
            _pressed.RaiseMouseDown(e);
            var box = Bounds(_pressed);
            var local = ToLocal(_pressed, box, _downAt);
            var corners = new[] { box.TopLeft, box.TopRight, box.BottomLeft, box.BottomRight };
            _drag = _pressed.RotateByMouse && Keyboard.Modifiers.HasFlag(ModifierKeys.Control) ? Drag.Rotate
                : _pressed.ResizeByMouse && corners.Any(c => (c - local).Length <= CornerGrip) ? Drag.Resize
                : _pressed.MoveByMouse ? Drag.Move : Drag.None;
            _angleOffset = _pressed.RotateAngle - Angle(Centre(box), _downAt);
            InvalidateVisual();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var at = e.GetPosition(this);
            if (IsMouseCaptured)
            {
                _moved |= at != _downAt;
                if (_pressed != null && _drag != Drag.None && at != _last) DragTo(_pressed, at, e);
                _last = at;
                return;
            }
            var hit = HitTest(at);
            if (hit == _over) return;
            RaiseMouseOver(_over, false, e);
            _over = hit;
            RaiseMouseOver(hit, true, e);
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured) return;
            ReleaseMouseCapture();
            var pressed = _pressed;
            _pressed = null;
            if (pressed != null && !_moved && HitTest(e.GetPosition(this)) == pressed)
            {
                pressed.Selected = !pressed.Selected;
                pressed.RaiseMouseClick(e);
            }
            MouseClick?.Invoke(this, e);
            InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsMouseCaptured || _over == null) return;
            RaiseMouseOver(_over, false, e);
            _over = null;
            InvalidateVisual();
        }

        private static void RaiseMouseOver(object item, bool on, MouseEventArgs e)
        {
            if (item is AnnotationXY annotation) annotation.RaiseMouseOver(on, e);
            else (item as FreeformPointLineSeries)?.RaiseMouseOver(on, e);
        }

        private static Point Centre(Rect box) => new Point(box.X + box.Width / 2, box.Y + box.Height / 2);

        /// <summary>The direction from the centre to a point, in degrees counter-clockwise on screen.</summary>
        private static double Angle(Point centre, Point at) => Math.Atan2(centre.Y - at.Y, at.X - centre.X) * 180 / Math.PI;

        /// <summary>A point in the annotation's own (unrotated) frame.</summary>
        private static Point ToLocal(AnnotationXY annotation, Rect box, Point at)
        {
            var centre = Centre(box);
            return new RotateTransform(annotation.RotateAngle, centre.X, centre.Y).Transform(at);
        }

        private static double Fraction(AlignmentHorizontal alignment) => alignment == AlignmentHorizontal.Left ? 0 : 0.5;

        private static double Fraction(AlignmentVertical alignment) =>
            alignment == AlignmentVertical.Top ? 0 : alignment == AlignmentVertical.Bottom ? 1 : 0.5;

        /// <summary>
        /// Every series, grid, map and annotation is placed on the first X axis and the first Y
        /// axis, whereas the library lets each series pick its axes by index. With either list
        /// empty, nothing but the transparent background is drawn and nothing is hit.
        /// </summary>
        private bool TryGetAxes(out AxisX x, out AxisY y)
        {
            x = ViewXY?.XAxes.FirstOrDefault();
            y = ViewXY?.YAxes.FirstOrDefault();
            return x != null && y != null;
        }

        private IEnumerable<AnnotationXY> Shown() =>
            ViewXY.Annotations?.Where(a => a.Visible && !a.IsDisposed).ToList() ?? new List<AnnotationXY>();

        private Rect AxisRect(double x1, double x2, double y1, double y2)
        {
            TryGetAxes(out var x, out var y);
            return new Rect(new Point(x.CoordOf(x1), y.CoordOf(y1)), new Point(x.CoordOf(x2), y.CoordOf(y2)));
        }

        /// <summary>The annotation's rectangle in the control, before rotation.</summary>
        private Rect Bounds(AnnotationXY annotation)
        {
            var b = annotation.AxisValuesBoundaries;
            if (annotation.Sizing == AnnotationXYSizing.AxisValuesBoundaries) return AxisRect(b.XMin, b.XMax, b.YMin, b.YMax);
            TryGetAxes(out var x, out var y);
            double width = Math.Abs(annotation.SizeScreenCoords.Width), height = Math.Abs(annotation.SizeScreenCoords.Height);
            return new Rect(x.CoordOf(annotation.LocationAxisValues.X) - width / 2, y.CoordOf(annotation.LocationAxisValues.Y) - height / 2, width, height);
        }

        /// <summary>The topmost item under a point that takes mouse input: an annotation drawn over the series, a
        /// series with a point under it, or an annotation drawn Behind.</summary>
        private object HitTest(Point at)
        {
            if (!TryGetAxes(out _, out _)) return null;
            var annotations = Shown().Where(a => a.MouseInteraction && Bounds(a).Contains(ToLocal(a, Bounds(a), at))).Reverse().ToList();
            var series = (ViewXY.FreeformPointLineSeries ?? Enumerable.Empty<FreeformPointLineSeries>()).LastOrDefault(s =>
                s.MouseInteraction && s.PointsVisible && s.Nearest(at, out var distance) >= 0 &&
                distance <= Math.Max(s.PointStyle.Width, s.PointStyle.Height) / 2 + 2);
            return annotations.FirstOrDefault(a => !a.Behind) ?? (object)series ?? annotations.FirstOrDefault();
        }

        private void DragTo(AnnotationXY annotation, Point at, MouseEventArgs e)
        {
            TryGetAxes(out var x, out var y);
            var box = Bounds(annotation);
            var centre = Centre(box);
            if (_drag == Drag.Move)
            {
                double dx = x.ValueAt(at.X) - x.ValueAt(_last.X), dy = y.ValueAt(at.Y) - y.ValueAt(_last.Y);
                var location = annotation.LocationAxisValues;
                var b = annotation.AxisValuesBoundaries;
                location.SetValues(location.X + dx, location.Y + dy);
                b.SetValues(b.XMin + dx, b.XMax + dx, b.YMin + dy, b.YMax + dy);
                annotation.RaiseMovedByMouse(e);
            }
            else if (_drag == Drag.Resize)
            {
                var local = ToLocal(annotation, box, at);
                double halfWidth = Math.Abs(local.X - centre.X), halfHeight = Math.Abs(local.Y - centre.Y);
                if (annotation.Sizing == AnnotationXYSizing.ScreenCoordinates) annotation.SizeScreenCoords.SetValues((float)(2 * halfWidth), (float)(2 * halfHeight));
                else annotation.AxisValuesBoundaries.SetValues(x.ValueAt(centre.X - halfWidth), x.ValueAt(centre.X + halfWidth),
                    y.ValueAt(centre.Y + halfHeight), y.ValueAt(centre.Y - halfHeight));
                annotation.RaiseResizedByMouse();
            }
            else
            {
                annotation.RotateAngle = _angleOffset + Angle(centre, at);
                annotation.RaiseRotatedByMouse();
            }
            InvalidateVisual();
        }

        private void Draw(DrawingContext dc, AnnotationXY annotation)
        {
            var box = Bounds(annotation);
            var centre = Centre(box);
            dc.PushTransform(new RotateTransform(-annotation.RotateAngle, centre.X, centre.Y));
            if (annotation.Shadow.Visible) dc.DrawRectangle(BrushOf(Color.FromArgb(80, 0, 0, 0)), null, Rect.Offset(box, 4, 4));
            var border = annotation.BorderVisible ? PenOf(annotation.BorderLineStyle.Color, annotation.BorderLineStyle.Width) : null;
            dc.DrawRectangle(annotation.Fill.Brush(), border, box);
            dc.Pop();
            var text = annotation.TextStyle;
            if (text.Visible && !string.IsNullOrEmpty(annotation.Text))
                DrawText(dc, annotation.Text, text.Color, text.Font.Size, null, box, text.HorizAlign, text.VerticalAlign);
        }

        private void Draw(DrawingContext dc, FreeformPointLineSeries series, AxisX x, AxisY y)
        {
            var style = series.PointStyle;
            var border = PenOf(style.BorderColor, style.BorderWidth);
            var points = series.Points ?? Array.Empty<SeriesPoint>();
            for (var i = series.First; i < points.Length; i++)
            {
                var at = new Point(x.CoordOf(points[i].X), y.CoordOf(points[i].Y));
                var color = series.IndividualPointColoring == PointColoringTarget.Color1 ? points[i].PointColor : style.Color1;
                // Only Circle has its own drawing. Every other Shape is drawn as a plus-shaped
                // cross with lines BodyThickness thick (at least 1), where the library draws each
                // shape as it is named.
                if (style.Shape == Shape.Circle)
                {
                    dc.DrawEllipse(BrushOf(color), border, at, style.Width / 2, style.Height / 2);
                    continue;
                }
                var pen = PenOf(color, Math.Max(1, style.BodyThickness));
                dc.DrawLine(pen, new Point(at.X - style.Width / 2, at.Y), new Point(at.X + style.Width / 2, at.Y));
                dc.DrawLine(pen, new Point(at.X, at.Y - style.Height / 2), new Point(at.X, at.Y + style.Height / 2));
            }
        }

        /// <summary>Text aligned in a box (a point, for a marker label), on an optional background.</summary>
        private void DrawText(DrawingContext dc, string text, Color color, double size, Brush background, Rect box,
            AlignmentHorizontal horizontal, AlignmentVertical vertical)
        {
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"),
                size, BrushOf(color), VisualTreeHelper.GetDpi(this).PixelsPerDip);
            var at = new Point(box.X + (box.Width - formatted.Width) * Fraction(horizontal), box.Y + (box.Height - formatted.Height) * Fraction(vertical));
            if (background != null) dc.DrawRectangle(background, null, new Rect(at, new Size(formatted.Width, formatted.Height)));
            dc.DrawText(formatted, at);
        }

        private Brush BrushOf(Color color)
        {
            if (!_brushes.TryGetValue(color, out var brush))
            {
                brush = new SolidColorBrush(color);
                brush.Freeze();
                _brushes[color] = brush;
            }
            return brush;
        }

        /// <summary>A pen of the colour and width; null for a width of zero or less (no outline).</summary>
        private Pen PenOf(Color color, double width)
        {
            if (width <= 0) return null;
            if (!_pens.TryGetValue((color, width), out var pen))
            {
                pen = new Pen(BrushOf(color), width);
                pen.Freeze();
                _pens[(color, width)] = pen;
            }
            return pen;
        }
    }
}
