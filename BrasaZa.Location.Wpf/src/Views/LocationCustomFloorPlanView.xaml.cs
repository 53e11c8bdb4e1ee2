/*
 * Connects an Arction chart to an IViewService taken from the DataContext. The constructor gives
 * the service delegates that convert between axis values and screen coordinates, batch chart
 * updates, and attach or detach mouse handlers on keepout-area and floor-plan annotations. Mouse
 * edits on those annotations are passed back to the service. Chart-level handlers are attached on
 * Loaded and detached on Unloaded. Size changes, X-axis range changes, in-range Y-axis changes and
 * the first rendered frame all call the service's OnXYRangeChanged between BeginUpdate and
 * EndUpdate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Annotations;
using BrasaZa.Location.Wpf.Interfaces;

namespace BrasaZa.Location.Wpf.Views
{
    /// <summary>
    /// Interaction logic for LocationCustomFloorPlanView.xaml
    /// </summary>
    public partial class LocationCustomFloorPlanView : UserControl
    {
        private IViewService _viewService;

        public LocationCustomFloorPlanView()
        {
            InitializeComponent();
            // DataContext must already hold an IViewService when the constructor runs, since the
            // assignments below use the result without a null check.
            _viewService = DataContext as IViewService;
            _viewService.XValueToCoord = XValueToCoord;
            _viewService.XCoordToValue = XCoordToValue;
            _viewService.YValueToCoord = YValueToCoord;
            _viewService.YCoordToValue = YCoordToValue;
            _viewService.UIBeginUpdate = ChartBeginUpdate;
            _viewService.UIEndUpdate = ChartEndUpdate;
            _viewService.UpdateLayout = () => { LocationChart.UpdateLayout(); };

            // The service decides which annotations get handlers. It calls these delegates with
            // true to attach and false to detach, so each attach should be matched by one detach
            // to avoid forwarding an edit twice.
            _viewService.SetResetKeepoutAreasEvents = OnSetResetKeepoutAreasEvents;

            _viewService.SetResetFloorPlanEvents = OnSetResetFloorPlanEvents;

            // The service gets the first X and Y axes directly. These, and every conversion below,
            // assume index 0 exists on both axis lists.
            _viewService.XAxis = LocationChart.ViewXY.XAxes[0];
            _viewService.YAxis = LocationChart.ViewXY.YAxes[0];

            // Chart subscriptions and InitChart wait for Loaded, when the chart is in the visual
            // tree.
            LocationChart.Loaded += LocationChart_Loaded;
            LocationChart.Unloaded += LocationChart_Unloaded;
        }

        private void OnSetResetKeepoutAreasEvents(bool isSetEvents, AnnotationXY keepoutArea)
        {
            if (isSetEvents)
            {
                keepoutArea.MovedByMouse += OnKeepoutAreaMovedByMouse;
                keepoutArea.ResizedByMouse += OnKeepoutAreaResizeByMouse;
                keepoutArea.MouseClick += KeepoutAreaMouseClick;
            }
            else
            {
                keepoutArea.MovedByMouse -= OnKeepoutAreaMovedByMouse;
                keepoutArea.ResizedByMouse -= OnKeepoutAreaResizeByMouse;
                keepoutArea.MouseClick -= KeepoutAreaMouseClick;
            }
        }

        /// <summary>
        /// The sender is the clicked annotation. A sender of another type reaches the service as
        /// null.
        /// </summary>
        private void KeepoutAreaMouseClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _viewService.OnKeepoutAreaSelected(sender as AnnotationXY);
        }

        /// <summary>
        /// For a keepout area, a resize and a move are reported the same way, as a modification.
        /// </summary>
        private void OnKeepoutAreaResizeByMouse(object sender, AnnotationResizedByMouseXYEventArgs e)
        {
            var ann = sender as AnnotationXY;
            _viewService.OnKeepoutAreaModified(ann);
        }

        private void OnKeepoutAreaMovedByMouse(object sender, MouseEventArgs e)
        {
            var ann = sender as AnnotationXY;
            _viewService.OnKeepoutAreaModified(ann);
        }

        /// <summary>
        /// Unlike keepout areas, floor plans also forward rotation, and a resize goes to the
        /// separate OnFloorPlanResized call.
        /// </summary>
        private void OnSetResetFloorPlanEvents(bool isSetEvents, AnnotationXY floorPlan)
        {
            if (isSetEvents)
            {
                floorPlan.MovedByMouse += FloorplanImage_MovedByMouse; ;
                floorPlan.ResizedByMouse += FloorplanImage_ResizedByMouse;
                floorPlan.RotatedByMouse += FloorplanImage_RotatedByMouse;
            }
            else
            {
                floorPlan.MovedByMouse -= FloorplanImage_MovedByMouse; ;
                floorPlan.ResizedByMouse -= FloorplanImage_ResizedByMouse;
                floorPlan.RotatedByMouse -= FloorplanImage_RotatedByMouse;
            }
        }

        private void FloorplanImage_RotatedByMouse(object sender, RotatedByMouseEventArgs e)
        {
            var floorPlan = sender as AnnotationXY;
            _viewService.OnFloorplanModified(floorPlan);
        }

        private void FloorplanImage_MovedByMouse(object sender, MouseEventArgs e)
        {
            var floorPlan = sender as AnnotationXY;
            _viewService.OnFloorplanModified(floorPlan);
        }

        private void FloorplanImage_ResizedByMouse(object sender, AnnotationResizedByMouseXYEventArgs e)
        {
            var floorPlan = sender as AnnotationXY;
            _viewService.OnFloorPlanResized(floorPlan);
        }

        private void LocationChart_Loaded(object sender, RoutedEventArgs e)
        {
            LocationChart.SizeChanged += LocationChart_SizeChanged;
            LocationChart.ChartMessage += LocationChart_ChartMessage;
            LocationChart.ViewXY.XAxes[0].RangeChanged += LocationCustomFloorPlanView_RangeChanged;
            LocationChart.ViewXY.YAxes[0].RangeChanged += LocationCustomFloorPlanView_RangeChanged;
            // This handler is one-shot: it removes itself after the first frame, so the service
            // recomputes once when the layout has real sizes.
            CompositionTarget.Rendering += CompositionTarget_Rendering;
            InitChart();
        }

        private void LocationChart_Unloaded(object sender, RoutedEventArgs e)
        {
            LocationChart.SizeChanged -= LocationChart_SizeChanged;
            LocationChart.ChartMessage -= LocationChart_ChartMessage;
            LocationChart.ViewXY.XAxes[0].RangeChanged -= LocationCustomFloorPlanView_RangeChanged;
            LocationChart.ViewXY.YAxes[0].RangeChanged -= LocationCustomFloorPlanView_RangeChanged;
        }

        private void LocationChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Wrapping the service call in BeginUpdate/EndUpdate lets every annotation change it
            // makes redraw once.
            LocationChart.BeginUpdate();
            _viewService.OnXYRangeChanged();
            LocationChart.UpdateLayout();
            LocationChart.EndUpdate();
        }

        private void LocationChart_ChartMessage(ChartMessageInfo info)
        {
            
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            LocationChart.BeginUpdate();
            _viewService.OnXYRangeChanged();
            LocationChart.UpdateLayout();
            LocationChart.EndUpdate();
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
        }

        private void InitChart()
        {
            LocationChart.BeginUpdate();
            LocationChart.ColorTheme = ColorTheme.LightGray;
            LocationChart.ViewXY.ConstantLines[0].LineStyle.Color = Colors.Gray;
            _viewService.OnViewInitialRender();
            LocationChart.UpdateLayout();
            LocationChart.EndUpdate();
        }

        /// <summary>
        /// Only the Y axis has a range limit. X-axis changes always reach the service unchecked.
        /// </summary>
        private void LocationCustomFloorPlanView_RangeChanged(object sender, RangeChangedEventArgs e)
        {
            LocationChart.BeginUpdate();
            if (sender == LocationChart.ViewXY.YAxes[0])
            {
                // Example: panning Y to NewMin = -120000 meets this condition. Both axes are reset
                // to -100000..100000, the render for that change is cancelled, and
                // OnXYRangeChanged is skipped for it.
                if(e.NewMax >= 100000 || e.NewMin <= -100000)
                {
                    LocationChart.ViewXY.XAxes[0].Maximum = 100000;
                    LocationChart.ViewXY.XAxes[0].Minimum = -100000;
                    LocationChart.ViewXY.YAxes[0].Maximum = 100000;
                    LocationChart.ViewXY.YAxes[0].Minimum = -100000;
                    e.CancelRendering = true;
                }
                else
                {
                    _viewService.OnXYRangeChanged();
                }
            }
            else
            {
                _viewService.OnXYRangeChanged();
            }
            LocationChart.UpdateLayout();
            LocationChart.EndUpdate();
        }

        /// <summary>
        /// This is handed to the service so it can batch several annotation edits into one redraw.
        /// Each call should be paired with ChartEndUpdate.
        /// </summary>
        private void ChartBeginUpdate()
        {
            LocationChart.BeginUpdate();
        }

        private void ChartEndUpdate()
        {
            LocationChart.EndUpdate();
        }

        /// <summary>
        /// Returns the chart pixel position along the X axis for a data value.
        /// </summary>
        private float XValueToCoord(double value)
        {
            return LocationChart.ViewXY.XAxes[0].ValueToCoord(value, false);
        }

        /// <summary>
        /// Both the pixel coordinate and the resulting value are truncated toward zero by the int
        /// casts. For example, 12.7 px is read as pixel 12, and a value of 3.9 becomes 3 (or -3.9
        /// becomes -3).
        /// </summary>
        private int XCoordToValue(float coordinate)
        {
            double value;
            LocationChart.ViewXY.XAxes[0].CoordToValue((int)coordinate, out value, false, false);
            return (int)value;
        }

        private float YValueToCoord(double value)
        {
            return LocationChart.ViewXY.YAxes[0].ValueToCoord(value, false);
        }

        /// <summary>
        /// This follows the same truncation as XCoordToValue but calls the CoordToValue overload
        /// with one fewer flag.
        /// </summary>
        private int YCoordToValue(float coordinate)
        {
            double value;
            LocationChart.ViewXY.YAxes[0].CoordToValue((int)coordinate, out value, false);
            return  (int)value;
        }

        /// <summary>
        /// The pointer position relative to the chart is converted to axis values and kept as
        /// doubles, without int truncation. The converted point is then passed to the service's
        /// OnMouseClick.
        /// </summary>
        private void LocationChart_MouseMove(object sender, MouseEventArgs e)
        {
            var coordinate = Mouse.GetPosition(LocationChart);
            double x;
            double y;
            LocationChart.ViewXY.XAxes[0].CoordToValue((int)coordinate.X, out x, false, true);
            LocationChart.ViewXY.YAxes[0].CoordToValue((int)coordinate.Y, out y, true);
            coordinate.X = x;
            coordinate.Y = y;
            _viewService.OnMouseClick(coordinate);
        }
    }
}
