// Stand-in for the chart library's XY annotations, written from the calls this program makes: a rectangle placed at
// axis values, sized by axis-value boundaries or by a screen size around its location, rotated by RotateAngle
// (degrees, counter-clockwise), filled with a colour, gradient or bitmap, with its text. The chart draws it and
// raises its mouse events; with MouseInteraction the mouse moves it, resizes it (dragging a corner, about its
// centre) or rotates it (dragging with Ctrl held), as its *ByMouse flags allow, and a click toggles Selected.
using System;
using System.Windows;
using System.Windows.Input;

namespace Arction.Wpf.SemibindableCharting.Annotations
{
    public class AnnotationResizedByMouseXYEventArgs : EventArgs { }

    public class RotatedByMouseEventArgs : EventArgs { }

    public class AxisPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        public void SetValues(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public class BoundsXY
    {
        public double XMin { get; private set; }

        public double XMax { get; private set; }

        public double YMin { get; private set; }

        public double YMax { get; private set; }

        /// <summary>The corners in either order: XMin and XMax are the smaller and larger of x1 and x2.</summary>
        public void SetValues(double x1, double x2, double y1, double y2)
        {
            XMin = Math.Min(x1, x2);
            XMax = Math.Max(x1, x2);
            YMin = Math.Min(y1, y2);
            YMax = Math.Max(y1, y2);
        }
    }

    public class ScreenSize
    {
        public float Width { get; set; }

        public float Height { get; set; }

        public void SetValues(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AnnotationXYCollection : ChartCollection<AnnotationXY> { }

    /// <summary>A DependencyObject so that Visible can be bound; a disposed annotation is no longer drawn.</summary>
    public class AnnotationXY : DependencyObject, IDisposable
    {
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(nameof(Visible), typeof(bool),
            typeof(AnnotationXY), new PropertyMetadata(true, (d, e) => ((AnnotationXY)d).Chart?.InvalidateVisual()));

        public event MouseEventHandler MouseOverOn;
        public event MouseEventHandler MouseOverOff;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler MovedByMouse;
        public event EventHandler<AnnotationResizedByMouseXYEventArgs> ResizedByMouse;
        public event EventHandler<RotatedByMouseEventArgs> RotatedByMouse;

        public AnnotationStyle Style { get; set; }

        public Fill Fill { get; } = new Fill();

        public Shadow Shadow { get; } = new Shadow();

        public LineStyle BorderLineStyle { get; } = new LineStyle();

        public bool BorderVisible { get; set; } = true;

        /// <summary>Held only: no arrow to the target is drawn.</summary>
        public LineStyle ArrowLineStyle { get; } = new LineStyle();

        public string Text { get; set; }

        public TextStyle TextStyle { get; } = new TextStyle();

        public CoordinateSystem LocationCoordinateSystem { get; set; }

        /// <summary>The centre of the rectangle.</summary>
        public AxisPoint LocationAxisValues { get; } = new AxisPoint();

        public AxisPoint TargetAxisValues { get; } = new AxisPoint();

        public AnnotationXYSizing Sizing { get; set; }

        public BoundsXY AxisValuesBoundaries { get; } = new BoundsXY();

        public ScreenSize SizeScreenCoords { get; } = new ScreenSize();

        public bool TargetMoveByMouse { get; set; } = true;

        public bool AnchorAdjustByMouse { get; set; } = true;

        public bool MoveByMouse { get; set; } = true;

        public bool ResizeByMouse { get; set; } = true;

        public bool RotateByMouse { get; set; } = true;

        public MouseOverHighlight MouseHighlight { get; set; }

        public bool MouseInteraction { get; set; } = true;

        public double RotateAngle { get; set; }

        /// <summary>Drawn under the series (in collection order); otherwise over them.</summary>
        public bool Behind { get; set; }

        public bool RenderBehindAxes { get; set; }

        public bool ClipInsideGraph { get; set; } = true;

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        public object Tag { get; set; }

        public bool Selected { get; set; }

        internal LightningChartUltimate Chart { get; set; }

        internal bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
            Chart?.InvalidateVisual();
        }

        internal void RaiseMouseOver(bool on, MouseEventArgs e) => (on ? MouseOverOn : MouseOverOff)?.Invoke(this, e);

        internal void RaiseMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);

        internal void RaiseMouseClick(MouseEventArgs e) => MouseClick?.Invoke(this, e);

        internal void RaiseMovedByMouse(MouseEventArgs e) => MovedByMouse?.Invoke(this, e);

        internal void RaiseResizedByMouse() => ResizedByMouse?.Invoke(this, new AnnotationResizedByMouseXYEventArgs());

        internal void RaiseRotatedByMouse() => RotatedByMouse?.Invoke(this, new RotatedByMouseEventArgs());
    }
}
