// Stand-in for the chart library's shared enums and style objects, written from the calls this program makes.
// Enums hold the values the callers use; styles hold what the callers set, and the chart draws from them.
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Arction.Wpf.SemibindableCharting
{
    public enum ColorTheme { DarkGradient, GrayGradient, LightGray }

    public enum RendererDeviceType { Auto }

    public enum AnnotationStyle { Rectangle }

    public enum AnnotationXYSizing { ScreenCoordinates, AxisValuesBoundaries }

    public enum CoordinateSystem { AxisValues }

    public enum RectFillStyle { ColorOnly, Gradient, Bitmap }

    public enum GradientFill { Solid, Linear }

    public enum GradientFillPoint { No }

    public enum BitmapFillLayout { Stretch }

    public enum AlignmentHorizontal { Center, Left }

    public enum AlignmentVertical { Center, Top, Bottom }

    public enum MouseOverHighlight { None, No, Simple }

    public enum PointsType { Basic }

    /// <summary>Color1: each point is drawn in its own SeriesPoint colour instead of PointStyle.Color1.</summary>
    public enum PointColoringTarget { Off, Color1 }

    public enum Shape { Circle, CrossLines }

    public enum ContourLineTypeXY { None }

    public enum SurfaceWireframeType { None }

    public enum IntensitySeriesOptimization { SpeedOverQualityDithered }

    public enum IntensityFillStyle { Palette }

    public enum PaletteType { Intensity }

    public class LineStyle
    {
        public Color Color { get; set; } = Colors.Black;

        public double Width { get; set; } = 1;
    }

    public class Shadow
    {
        public bool Visible { get; set; }
    }

    public class BitmapFill
    {
        public BitmapFrame Image { get; set; }

        /// <summary>Stretch: the image fills the whole rectangle.</summary>
        public BitmapFillLayout Layout { get; set; }
    }

    public class Fill
    {
        public Color Color { get; set; }

        public Color GradientColor { get; set; }

        public RectFillStyle Style { get; set; }

        public GradientFill GradientFill { get; set; }

        public BitmapFill Bitmap { get; } = new BitmapFill();

        /// <summary>The brush this fill paints with; null for a bitmap fill without an image.</summary>
        internal Brush Brush()
        {
            if (Style == RectFillStyle.Bitmap) return Bitmap.Image == null ? null : new ImageBrush(Bitmap.Image) { Stretch = Stretch.Fill };
            if (Style == RectFillStyle.Gradient && GradientFill == GradientFill.Linear) return new LinearGradientBrush(Color, GradientColor, 90);
            return new SolidColorBrush(Color);
        }
    }

    public class ChartFont
    {
        public double Size { get; set; } = 12;
    }

    public class TextStyle
    {
        public Color Color { get; set; } = Colors.Black;

        public bool Visible { get; set; } = true;

        public AlignmentVertical VerticalAlign { get; set; }

        public AlignmentHorizontal HorizAlign { get; set; }

        /// <summary>Held only: lines are drawn left-aligned.</summary>
        public AlignmentHorizontal MultiLineTextHorizontalAlign { get; set; }

        public ChartFont Font { get; } = new ChartFont();
    }

    /// <summary>How a point is drawn: a Circle filled with Color1 and bordered, or CrossLines in Color1.</summary>
    public class PointShapeStyle
    {
        public Shape Shape { get; set; }

        public Color Color1 { get; set; }

        public Color BorderColor { get; set; }

        public float BorderWidth { get; set; }

        public GradientFillPoint GradientFill { get; set; }

        public float Width { get; set; } = 5;

        public float Height { get; set; } = 5;

        public float BodyThickness { get; set; } = 1;
    }

    /// <summary>A chart collection whose items the chart owns and disposes on RemoveAndDispose.</summary>
    public class ChartCollection<T> : ObservableCollection<T> where T : IDisposable
    {
        public void RemoveAndDispose(int index)
        {
            var item = this[index];
            RemoveAt(index);
            item.Dispose();
        }
    }
}
