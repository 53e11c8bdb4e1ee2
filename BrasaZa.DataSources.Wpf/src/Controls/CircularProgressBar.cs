/*
 * A small busy indicator built entirely in code. The constructor makes a dashed ellipse as the
 * content and starts an endless rotation on that ellipse's transform.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace BrasaZa.DataSources.Wpf.Controls
{
    /// <summary>
    /// Indeterminate progress indicator: a dashed ring that keeps turning.
    /// </summary>
    public class CircularProgressBar : ContentControl
    {
        public CircularProgressBar()
        {
            // The transform is kept in a local so it can be animated after it is assigned to the
            // ellipse.
            var rotation = new RotateTransform();
            Width = Height = 20;
            // The render origin at (0.5, 0.5) makes the ring turn around its centre.
            Content = new Ellipse
            {
                Stroke = SystemColors.HighlightBrush,
                StrokeThickness = 3,
                StrokeDashArray = new DoubleCollection { 3, 2 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotation
            };
            // One full turn per second, repeated forever. Running from 0 to 360 makes each loop
            // join the next without a jump.
            rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }
}
