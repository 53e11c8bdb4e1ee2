// Stand-in for the chart library's axes, written from the calls this program makes: a range (bindable Minimum and
// Maximum) mapped linearly onto the chart control's width (X) or height (Y, growing upward), and RangeChanged. A change
// of a Y range first brings X to the view's fixed aspect (ViewXY.KeepAspect).
using System;
using System.Windows;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace Arction.Wpf.SemibindableCharting.Axes
{
    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(double newMin, double newMax)
        {
            NewMin = newMin;
            NewMax = newMax;
        }

        public double NewMin { get; }

        public double NewMax { get; }

        /// <summary>Set by a handler that has already redrawn; the chart then skips its own redraw.</summary>
        public bool CancelRendering { get; set; }
    }

    /// <summary>
    /// A FrameworkElement only so that XAML can bind Minimum and Maximum: its DataContext follows its view's.
    /// Setting Minimum or Maximum keeps such a binding (SetCurrentValue) and raises RangeChanged when the value changes.
    /// </summary>
    public abstract class AxisBase : FrameworkElement
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum),
            typeof(double), typeof(AxisBase), new PropertyMetadata(0.0, OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum),
            typeof(double), typeof(AxisBase), new PropertyMetadata(10.0, OnLimitChanged));

        private readonly bool _vertical;
        private bool _settingRange;

        internal AxisBase(bool vertical)
        {
            _vertical = vertical;
        }

        public event EventHandler<RangeChangedEventArgs> RangeChanged;

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetCurrentValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetCurrentValue(MaximumProperty, value);
        }

        internal ViewXY View { get; set; }

        /// <summary>The graph's length along this axis: the chart control's actual width or height.</summary>
        private double Length => View?.Chart == null ? 0 : _vertical ? View.Chart.ActualHeight : View.Chart.ActualWidth;

        /// <summary>Sets both limits and raises RangeChanged once if either changed.</summary>
        public void SetRange(double minimum, double maximum)
        {
            var changed = minimum != Minimum || maximum != Maximum;
            _settingRange = true;
            Minimum = minimum;
            Maximum = maximum;
            _settingRange = false;
            if (changed) RaiseRangeChanged();
        }

        /// <summary>The coordinate in the chart control (device-independent units) of an axis value. The flag is
        /// kept for the callers: the conversion is always linear over the control's size.</summary>
        public float ValueToCoord(double value, bool flag = true) => (float)CoordOf(value);

        /// <summary>The axis value at a coordinate in the chart control; false (and Minimum) while the chart has no
        /// size. The flags are kept for the callers: the conversion is always linear over the control's size.</summary>
        public bool CoordToValue(float coordinate, out double value, bool flag = true, bool flag2 = false)
        {
            value = Length > 0 ? ValueAt(coordinate) : Minimum;
            return Length > 0;
        }

        internal double CoordOf(double value)
        {
            var along = (value - Minimum) / (Maximum - Minimum) * Length;
            return _vertical ? Length - along : along;
        }

        internal double ValueAt(double coordinate)
        {
            var along = _vertical ? Length - coordinate : coordinate;
            return Minimum + along / Length * (Maximum - Minimum);
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axis = (AxisBase)d;
            if (!axis._settingRange) axis.RaiseRangeChanged();
        }

        private void RaiseRangeChanged()
        {
            if (_vertical) View?.KeepAspect();
            var args = new RangeChangedEventArgs(Minimum, Maximum);
            RangeChanged?.Invoke(this, args);
            if (!args.CancelRendering) View?.Chart?.InvalidateVisual();
        }
    }

    public class AxisX : AxisBase
    {
        public AxisX() : base(false) { }
    }

    public class AxisY : AxisBase
    {
        public AxisY() : base(true) { }
    }
}
