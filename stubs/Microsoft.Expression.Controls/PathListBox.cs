// Stand-in for the Blend SDK's PathListBox and LayoutPath, written from the views (BrasaZa.OctaneSdk.Wpf) that use them: a ListBox whose
// items are placed evenly along the outline of its first layout path's SourceElement, item i of n at fraction i/n of the
// outline's length, centred on that point. The list box shows its items only (no border, no scrolling), so items on the
// outline are not clipped.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/controls", "Microsoft.Expression.Controls")]

namespace Microsoft.Expression.Controls
{
    /// <summary>
    /// A Freezable, so that in the list box's LayoutPaths it gets the list box as inheritance context and a
    /// SourceElement binding by ElementName resolves in the view's name scope.
    /// </summary>
    public class LayoutPath : Freezable
    {
        public static readonly DependencyProperty SourceElementProperty = DependencyProperty.Register(
            "SourceElement", typeof(FrameworkElement), typeof(LayoutPath));

        public FrameworkElement SourceElement
        {
            get => (FrameworkElement)GetValue(SourceElementProperty);
            set => SetValue(SourceElementProperty, value);
        }

        protected override Freezable CreateInstanceCore() => new LayoutPath();
    }

    public class PathListBox : ListBox
    {
        public static readonly DependencyProperty LayoutPathsProperty = DependencyProperty.Register(
            "LayoutPaths", typeof(FreezableCollection<LayoutPath>), typeof(PathListBox));

        private static readonly ControlTemplate ItemsOnly = new ControlTemplate(typeof(PathListBox))
        {
            VisualTree = new FrameworkElementFactory(typeof(ItemsPresenter))
        };

        private static readonly ItemsPanelTemplate AlongPath = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(PathPanel)));

        public PathListBox()
        {
            // Set on the instance (a DP value of the list box), not as a shared default, so each list box is its paths' context.
            SetValue(LayoutPathsProperty, new FreezableCollection<LayoutPath>());
            Template = ItemsOnly;
            ItemsPanel = AlongPath;
        }

        public FreezableCollection<LayoutPath> LayoutPaths => (FreezableCollection<LayoutPath>)GetValue(LayoutPathsProperty);

        /// <summary>
        /// The outline of the first layout path's source element (a shape's rendered geometry, another element's bounds)
        /// in the coordinates of <paramref name="visual"/>; null when there is none or it is not in the same tree.
        /// </summary>
        internal PathGeometry Outline(Visual visual)
        {
            var source = LayoutPaths.Count > 0 ? LayoutPaths[0].SourceElement : null;
            if (source == null || source.FindCommonVisualAncestor(visual) == null)
            {
                return null;
            }
            var geometry = source is Shape shape ? shape.RenderedGeometry.Clone() : new RectangleGeometry(new Rect(source.RenderSize));
            geometry.Transform = source.TransformToVisual(visual) as Transform;
            return PathGeometry.CreateFromGeometry(geometry);
        }
    }

    /// <summary>The items panel of a PathListBox: arranges its items along the list box's outline.</summary>
    internal class PathPanel : Panel
    {
        private Rect? _arrangedBounds;

        public PathPanel()
        {
            // The source element may move or change size while this panel does not: arrange again when its outline moved.
            LayoutUpdated += (s, e) =>
            {
                if (Outline()?.Bounds != _arrangedBounds)
                {
                    InvalidateArrange();
                }
            };
        }

        private PathGeometry Outline() => (ItemsControl.GetItemsOwner(this) as PathListBox)?.Outline(this);

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var outline = Outline();
            _arrangedBounds = outline?.Bounds;
            var count = InternalChildren.Count;
            for (var i = 0; i < count; i++)
            {
                var child = InternalChildren[i];
                var point = new Point();
                outline?.GetPointAtFractionLength((double)i / count, out point, out _);
                var size = child.DesiredSize;
                child.Arrange(new Rect(new Point(point.X - size.Width / 2, point.Y - size.Height / 2), size));
            }
            return finalSize;
        }
    }
}
