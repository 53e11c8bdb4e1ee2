// Stand-in for the chart library's XY view, written from the calls this program makes: its axes, constant lines,
// cursors, legend boxes and map, and the annotation and series collections, which XAML can bind (a view model
// builds them), e.g. <ViewXY Annotations="{Binding Annotations}" FreeformPointLineSeries="{Binding SeriesCollection}"
// IntensityGridSeries="{Binding HeatSeriesCollection}">. A change to those collections redraws the chart.
// The view keeps a fixed aspect, one unit as long on X as on Y: X follows Y's range by the graph's width/height.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Data;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.SeriesXY;

namespace Arction.Wpf.SemibindableCharting.Views.ViewXY
{
    public class FreeformPointLineSeriesCollection : ObservableCollection<FreeformPointLineSeries> { }

    public class IntensityGridSeriesCollection : ObservableCollection<IntensityGridSeries> { }

    /// <summary>Held only: the chart does not draw constant lines.</summary>
    public class ConstantLine
    {
        public LineStyle LineStyle { get; } = new LineStyle();
    }

    /// <summary>Held only: the chart does not draw cursors.</summary>
    public class LineSeriesCursor
    {
        public LineStyle LineStyle { get; } = new LineStyle();
    }

    /// <summary>Held only: the chart draws no legend.</summary>
    public class LegendBox
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>A FrameworkElement so that XAML can bind its collections: its DataContext follows the chart's.</summary>
    public class ViewXY : FrameworkElement
    {
        public static readonly DependencyProperty AnnotationsProperty = RegisterCollection<AnnotationXYCollection>(nameof(Annotations));

        public static readonly DependencyProperty FreeformPointLineSeriesProperty =
            RegisterCollection<FreeformPointLineSeriesCollection>(nameof(FreeformPointLineSeries));

        public static readonly DependencyProperty IntensityGridSeriesProperty =
            RegisterCollection<IntensityGridSeriesCollection>(nameof(IntensityGridSeries));

        public ViewXY()
        {
            XAxes.CollectionChanged += (sender, e) => Adopt(e.NewItems);
            YAxes.CollectionChanged += (sender, e) => Adopt(e.NewItems);
            Maps.Backgrounds.CollectionChanged += Redraw;
        }

        public ObservableCollection<AxisX> XAxes { get; } = new ObservableCollection<AxisX>();

        public ObservableCollection<AxisY> YAxes { get; } = new ObservableCollection<AxisY>();

        public List<ConstantLine> ConstantLines { get; } = new List<ConstantLine>();

        public List<LineSeriesCursor> LineSeriesCursors { get; } = new List<LineSeriesCursor>();

        public List<LegendBox> LegendBoxes { get; } = new List<LegendBox> { new LegendBox() };

        public Map Maps { get; } = new Map();

        public AnnotationXYCollection Annotations
        {
            get => (AnnotationXYCollection)GetValue(AnnotationsProperty);
            set => SetValue(AnnotationsProperty, value);
        }

        public FreeformPointLineSeriesCollection FreeformPointLineSeries
        {
            get => (FreeformPointLineSeriesCollection)GetValue(FreeformPointLineSeriesProperty);
            set => SetValue(FreeformPointLineSeriesProperty, value);
        }

        public IntensityGridSeriesCollection IntensityGridSeries
        {
            get => (IntensityGridSeriesCollection)GetValue(IntensityGridSeriesProperty);
            set => SetValue(IntensityGridSeriesProperty, value);
        }

        internal LightningChartUltimate Chart { get; set; }

        private static DependencyProperty RegisterCollection<T>(string name) where T : INotifyCollectionChanged =>
            DependencyProperty.Register(name, typeof(T), typeof(ViewXY), new PropertyMetadata(null, (d, e) =>
            {
                var view = (ViewXY)d;
                if (e.OldValue is INotifyCollectionChanged old) old.CollectionChanged -= view.Redraw;
                if (e.NewValue is INotifyCollectionChanged collection) collection.CollectionChanged += view.Redraw;
                view.Redraw(view, null);
            }));

        private void Redraw(object sender, NotifyCollectionChangedEventArgs e) => Chart?.InvalidateVisual();

        /// <summary>The fixed aspect: X keeps its centre and spans Y's range times the graph's width/height. Run
        /// when Y's range changes (before RangeChanged is raised) and when the graph is resized; not while it has no size.</summary>
        internal void KeepAspect()
        {
            if (Chart == null || Chart.ActualHeight <= 0 || XAxes.Count == 0 || YAxes.Count == 0) return;
            double centre = (XAxes[0].Minimum + XAxes[0].Maximum) / 2;
            double half = (YAxes[0].Maximum - YAxes[0].Minimum) / 2 * Chart.ActualWidth / Chart.ActualHeight;
            XAxes[0].SetRange(centre - half, centre + half);
        }

        private void Adopt(IList axes)
        {
            foreach (AxisBase axis in axes ?? Array.Empty<AxisBase>())
            {
                axis.View = this;
                axis.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
            }
        }
    }
}
