using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using BrasaZa.Location.Wpf.Interfaces;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;

namespace BrasaZa.Location.Wpf.ViewModels
{
    /// <summary>
    /// ViewModel for the LocationCustomFloorPlanView.
    /// </summary>
    public class LocationCustomFloorPlanViewModel : BindableBase, IInteractionRequestAware, IViewService
    {
        #region Member Variables

        private bool isFinishedInit;
        private CustomFloorPlanData floorPlanData;
        private AnnotationXY floorPlan;
        private bool isGridVisible = true;
        private int minX;
        private int maxX;
        private int minY;
        private int maxY;
        private double defaultMinZoomXY = DefaultMinZoomXYVal;
        private double defaultMaxZoomXY = DefaultMaxZoomXYVal;
        private bool isModified;
        private bool isKeepOutAreasEnabled = true;
        private AnnotationXYCollection annotations;
        private int rotationDegrees;
        private INotification notification;
        private List<GraphicsRegion> keepOutAreas;
        private string xValue = "0.00";
        private string yValue = "0.00";
        private readonly List<AnnotationXY> keepOutAreaAnnotations = new List<AnnotationXY>();
        private float floorPlanWidthInCm;
        private float floorPlanHeightInCm;

        /// <summary>
        /// Defines the minimum Y axis limit default value.
        /// </summary>
        public const double DefaultMinZoomXYVal = -600;

        /// <summary>
        /// Defines the maximum Y axis limit default value.
        /// </summary>
        public const double DefaultMaxZoomXYVal = 600;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationCustomFloorPlanViewModel"/> class.
        /// </summary>
        public LocationCustomFloorPlanViewModel()
        {
            MinX = -100000;
            MaxX = 100000;
            MinY = -100000;
            MaxY = 100000;
            Annotations = new AnnotationXYCollection();

            // Creates the OK command and its respective handler.
            OkCommand = new DelegateCommand(Ok);

            // Creates the Cancel command and its respective handler.
            CancelCommand = new DelegateCommand(Cancel);

            // Command for adding a new keep out area.
            AddNewKeepOutAreaCommand = new DelegateCommand(OnAddNewKeepOutArea);

            // Command for deleting a keep out area.
            DeleteNewKeepOutAreaCommand = new DelegateCommand(DeleteNewKeepOutArea);

            // Command for resetting the changes.
            ResetAllCommand = new DelegateCommand(ResetAll);
            
            // Command for clearing the keep out area selection
            ClearKeepOutAreaSelectionCommand = new DelegateCommand(ClearSelection);

            PropertyChanged += LocationCustomFloorPlanViewModel_PropertyChanged;
        }

        private void LocationCustomFloorPlanViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes made while loading or closing do not count as user edits.
            if (!isFinishedInit)
                return;

            if (e.PropertyName == nameof(IsGridVisible))
            {
                IsModified = true;
            }
        }

        /// <summary>
        /// Clears all keep out area selections.
        /// </summary>
        private void ClearSelection()
        {
            ClearSelection((AnnotationXY) null);
        }

        #region Event Handlers

        private void OnAddNewKeepOutArea()
        {
            // A 100 by 100 cm square centred on the origin. The order of the arguments is x1, y1,
            // x2, y2.
            CreatKeepOutAreaAnnotation(-50.0, 50, 50, -50);
            IsModified = true;
        }

        private void DeleteNewKeepOutArea()
        {
            UIBeginUpdate();

            // Only the first selected area is removed; the break also prevents changing the list
            // while it is being enumerated.
            foreach (var keepOutAreaAnnotation in keepOutAreaAnnotations)
            {
                if (keepOutAreaAnnotation.Selected)
                {
                    keepOutAreaAnnotations.Remove(keepOutAreaAnnotation);
                    // The events are detached and the annotation is removed from the chart and disposed.
                    SetResetKeepoutAreasEvents(false, keepOutAreaAnnotation);
                    Annotations.RemoveAndDispose(Annotations.IndexOf(keepOutAreaAnnotation));
                    IsModified = true;
                    break;
                }
            }
            
            UIEndUpdate();
        }

        private void ResetAll()
        {
            // Reloads from floorPlanData, which was not written to, so every unsaved change is
            // discarded.
            OnViewInitialRender();
        }

        #endregion
        
        #region UI Properties

        /// <summary>
        /// Gets or sets the Ok command.
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        /// Gets or sets the Cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the command for adding a new keep out area.
        /// </summary>
        public DelegateCommand AddNewKeepOutAreaCommand { get; set; }

        /// <summary>
        /// Gets or sets the command for removing a keep out area.
        /// </summary>
        public DelegateCommand DeleteNewKeepOutAreaCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to reset everything.
        /// </summary>
        public DelegateCommand ResetAllCommand { get; set; }
        
        /// <summary>
        /// Gets or sets the command to clear the keep out area selection.
        /// </summary>
        public DelegateCommand ClearKeepOutAreaSelectionCommand { get; set; }

        /// <summary>
        /// Gets the floor plan annotation.
        /// </summary>
        public AnnotationXY FloorPlan => floorPlan;

        /// <summary>
        /// Gets the keep out areas.
        /// </summary>
        public List<AnnotationXY> KeepoutAreaAnnotations => keepOutAreaAnnotations;

        #endregion

        private void Cancel()
        {
            CompleteInteraction(false);
        }

        private void Ok()
        {
            CompleteInteraction(true);
        }

        private void CompleteInteraction(bool confirm)
        {
            // Cleared first so that property changes raised while tearing down and saving do not
            // set IsModified again.
            isFinishedInit = false;
            if (Notification is IConfirmation newConfirmation)
            {
                newConfirmation.Confirmed = confirm;
                if (confirm)
                {
                    floorPlanData.VisibleGridLines = IsGridVisible;
                    if (floorPlan != null)
                    {
                        // The angle is brought into the range 0 to 360 first; the cast to uint
                        // drops the fraction.
                        floorPlanData.RotationDegrees = (uint) (((floorPlan.RotateAngle % 360) + 360) % 360);
                        // Converts the on-screen size back to axis units (cm): axis span divided
                        // by its pixel span gives cm per pixel, times the annotation's pixel
                        // width. Example: span 200000 cm over 1000 px is 200 cm per px, so a 3 px
                        // wide image saves as 600 cm.
                        floorPlanData.WidthCm = (uint) Math.Abs((MaxX - MinX) /
                                                                (XValueToCoord(MaxX) - XValueToCoord(MinX)) *
                                                                floorPlan.SizeScreenCoords.Width);
                        floorPlanData.HeightCm = (uint) Math.Abs((MaxY - MinY) /
                                                                 (YValueToCoord(MaxY) - YValueToCoord(MinY)) *
                                                                 floorPlan.SizeScreenCoords.Height);
                        floorPlanData.CenterXCm = Math.Round(floorPlan.LocationAxisValues.X, 2);
                        floorPlanData.CenterYCm = Math.Round(floorPlan.LocationAxisValues.Y, 2);
                    }
                    // Must run before keepOutAreaAnnotations is cleared, since it reads the
                    // boundaries of every annotation in that list.
                    AddAllKeepOutAreas();

                    keepOutAreaAnnotations.Clear();
                }
                
                FinishInteraction?.Invoke();
            }

            // Runs for both OK and Cancel and whether or not a confirmation was present, so the
            // chart is always emptied and the floor plan released when the dialog closes.
            ClearAll();
            IsModified = false;
            floorPlan = null;
        }

        private void AddAllKeepOutAreas()
        {
            foreach (var keepOutAnnotation in keepOutAreaAnnotations)
            {
                keepOutAreas.Add(new GraphicsRegion(keepOutAnnotation.AxisValuesBoundaries.XMin,
                    keepOutAnnotation.AxisValuesBoundaries.YMin, keepOutAnnotation.AxisValuesBoundaries.XMax,
                    keepOutAnnotation.AxisValuesBoundaries.YMax));
            }

            // KeepOutAreas on the data is replaced by this list, which InitializeKeepOutAreas
            // emptied after copying, so it now holds only the areas on screen at confirm time.
            floorPlanData.KeepOutAreas = keepOutAreas;
        }
        
        #region Properties

        /// <summary>
        /// Gets or sets whether the grid lines are visible.
        /// </summary>
        public bool IsGridVisible
        {
            get => isGridVisible;
            set
            {
                isGridVisible = value;
                RaisePropertyChanged(nameof(IsGridVisible));
            }
        }

        /// <summary>
        /// Gets or sets the X min value.
        /// </summary>
        public int MinX
        {
            get => minX;
            set
            {
                minX = value;
                RaisePropertyChanged(nameof(MinX));
            }
        }

        /// <summary>
        /// Gets or sets the X max value.
        /// </summary>
        public int MaxX
        {
            get => maxX;
            set
            {
                maxX = value;
                RaisePropertyChanged(nameof(MaxX));
            }
        }

        /// <summary>
        /// Gets or sets the Y min value.
        /// </summary>
        public int MinY
        {
            get => minY;
            set
            {
                minY = value;
                RaisePropertyChanged(nameof(MinY));
            }
        }

        /// <summary>
        /// Gets or sets the Y max value.
        /// </summary>
        public int MaxY
        {
            get => maxY;
            set
            {
                maxY = value;
                RaisePropertyChanged(nameof(MaxY));
            }
        }

        /// <summary>
        /// Gets or sets the default minimum Y axis limit.
        /// </summary>
        public double DefaultMinZoomXY
        {
            get => defaultMinZoomXY;
            set
            {
                defaultMinZoomXY = value;
                RaisePropertyChanged(nameof(DefaultMinZoomXY));
            }
        }

        /// <summary>
        /// Gets or sets the default maximum Y axis limit.
        /// </summary>
        public double DefaultMaxZoomXY
        {
            get => defaultMaxZoomXY;
            set
            {
                defaultMaxZoomXY = value;
                RaisePropertyChanged(nameof(DefaultMaxZoomXY));
            }
        }

        /// <summary>
        /// Gets or sets if the floor plan or keep out areas moved or modified. 
        /// </summary>
        public bool IsModified
        {
            get => isModified;
            set
            {
                isModified = value;
                RaisePropertyChanged(nameof(IsModified));
            }
        }

        /// <summary>
        /// Gets or sets the value to control if the keep out areas can be changed or not.
        /// </summary>
        public bool IsKeepOutAreasEnabled
        {
            get => isKeepOutAreasEnabled;
            set
            {
                isKeepOutAreasEnabled = value;
                RaisePropertyChanged(nameof(IsKeepOutAreasEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the annotation collection.
        /// </summary>
        public AnnotationXYCollection Annotations
        {
            get => annotations;
            set
            {
                annotations = value;
                RaisePropertyChanged(nameof(Annotations));
            }
        }

        /// <summary>
        /// Gets or sets the rotation value.
        /// </summary>
        public int RotationDegrees
        {
            get => rotationDegrees;
            set
            {
                rotationDegrees = value;
                RaisePropertyChanged(nameof(RotationDegrees));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="INotification"/> above the request view.
        /// </summary>
        public INotification Notification
        {
            get => notification;
            set
            {
                notification = value;
                if (value != null)
                {
                    // Content of any other type leaves floorPlanData null, and the load and save
                    // paths read it without a null check.
                    floorPlanData = notification.Content as CustomFloorPlanData;
                }
                else
                {
                    floorPlanData = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the X value control string.
        /// </summary>
        public string XValue
        {
            get => xValue;
            set
            {
                xValue = value;
                RaisePropertyChanged(nameof(XValue));
            }
        }

        /// <summary>
        /// Gets or sets the Y value control string.
        /// </summary>
        public string YValue
        {
            get => yValue;
            set
            {
                yValue = value;
                RaisePropertyChanged(nameof(YValue));
            }
        }
        #endregion

        #region IViewService implementation

        /// <summary>
        /// Action to finish interaction.
        /// </summary>
        public Action FinishInteraction { get; set; }

        /// <summary>
        /// Function that converts axis values to screen coordinates.
        /// </summary>
        public Func<double, float> XValueToCoord { get; set; }

        /// <summary>
        /// Function that converts screen coordiantes to axis values.
        /// </summary>
        public Func<float, int> XCoordToValue { get; set; }

        /// <summary>
        /// Function that converts axis values to screen coordinates.
        /// </summary>
        public Func<double, float> YValueToCoord { get; set; }

        /// <summary>
        /// Function that converts screen coordiantes to axis values.
        /// </summary>
        public Func<float, int> YCoordToValue { get; set; }

        /// <summary>
        /// Method for updating the UI.
        /// </summary>
        public Action UIBeginUpdate { get; set; }

        /// <summary>
        /// Method for finishing the UI updating.
        /// </summary>
        public Action UIEndUpdate { get; set; }

        /// <summary>
        /// Method for updating the UI Layout.
        /// </summary>
        public Action UpdateLayout { get; set; }

        /// <summary>
        /// Method for setting or resetting the keepout areas events depending on the view.
        /// </summary>
        public Action<bool, AnnotationXY> SetResetKeepoutAreasEvents { get; set; }

        /// <summary>
        /// Method for setting or resetting the floor plan events depending on the view.
        /// </summary>
        public Action<bool, AnnotationXY> SetResetFloorPlanEvents { get; set; }

        /// <summary>
        /// Gets or sets the X axis instance of the chart in the view.
        /// </summary>
        public AxisX XAxis { get; set; }

        /// <summary>
        /// Gets or sets the Y axis instance of the chart in the view.
        /// </summary>
        public AxisY YAxis { get; set; }

        /// <summary>
        /// Called when the view is ready to be rendered.
        /// </summary>
        public void OnViewInitialRender()
        {
            // Suspends change tracking until the floor plan and areas are rebuilt, so that loading
            // does not mark the dialog as modified.
            isFinishedInit = false;
            ClearAll();
            IsGridVisible = floorPlanData.VisibleGridLines;

            AddFloorPlan();

            InitializeKeepOutAreas();
            isFinishedInit = true;

            // Set after isFinishedInit becomes true, so the range change that follows rescales the
            // image that was just added.
            YAxis.SetRange(DefaultMinZoomXY, DefaultMaxZoomXY);
        }

        /// <summary>
        /// Called when the keepout area changed. 
        /// </summary>
        /// <param name="keepoutArea">The changed keepout area annotation</param>
        public void OnKeepoutAreaModified(AnnotationXY keepoutArea)
        {
            IsModified = true;
        }

        /// <summary>
        /// Called when the keepout area is selected.
        /// </summary>
        /// <param name="selectedKeepoutArea">keepout area annotation</param>
        public void OnKeepoutAreaSelected(AnnotationXY selectedKeepoutArea)
        {
            UIBeginUpdate();

            // Toggles the highlight: a second click on the same area turns it off.
            if (!selectedKeepoutArea.Shadow.Visible)
            {
                selectedKeepoutArea.Shadow.Visible = true;
                selectedKeepoutArea.Fill.Style = RectFillStyle.Gradient;
                selectedKeepoutArea.Fill.GradientColor = Colors.Transparent;
                selectedKeepoutArea.Fill.GradientFill = GradientFill.Linear;
            }
            else
            {
                selectedKeepoutArea.Shadow.Visible = false;
                selectedKeepoutArea.Fill.Style = RectFillStyle.ColorOnly;
            }

            // The clicked area is excluded so that its new state is kept, while all other areas
            // are unselected. This keeps at most one highlighted area.
            ClearSelection(selectedKeepoutArea);

            UIEndUpdate();
        }

        /// <summary>
        /// Clears the previous floor plan annotations.
        /// </summary>
        private void ClearAll()
        {
            foreach (var keepOutAreaAnnotation in KeepoutAreaAnnotations)
            {
                // The event handlers are detached before disposing, so that no callback reaches a
                // disposed annotation.
                SetResetKeepoutAreasEvents(false, keepOutAreaAnnotation);
                var index = Annotations.IndexOf(keepOutAreaAnnotation);
                Annotations.RemoveAndDispose(index);
            }

            keepOutAreaAnnotations.Clear();

            if (floorPlan != null)
            {
                SetResetFloorPlanEvents(false, floorPlan);
                var index = Annotations.IndexOf(floorPlan);
                Annotations.RemoveAndDispose(index);
            }

            floorPlan = null;
            // Also removes any annotations not tracked in the two lists.
            Annotations.Clear();
            IsModified = false;
        }

        /// <summary>
        /// Intializes the existing keep out areas with the keep out areas from the data.
        /// </summary>
        private void InitializeKeepOutAreas()
        {
            // A copy is taken so that the same list can be refilled on confirm without touching
            // the source sequence.
            keepOutAreas = floorPlanData.KeepOutAreas.ToList();
            foreach (var keepOutArea in keepOutAreas)
            {
                CreatKeepOutAreaAnnotation(keepOutArea.X1, keepOutArea.Y1, keepOutArea.X2, keepOutArea.Y2);
            }
            // Emptied so that AddAllKeepOutAreas rebuilds the list only from the annotations
            // present on screen.
            keepOutAreas.Clear();
        }

        /// <summary>
        /// Creats a keep out area annotation
        /// </summary>
        private void CreatKeepOutAreaAnnotation(double x1, double y1, double x2, double y2)
        {
            UIBeginUpdate();

            var keepOutAreaAnnotation = new AnnotationXY();

            keepOutAreaAnnotation.Style = AnnotationStyle.Rectangle;
            keepOutAreaAnnotation.Fill.Color =
                Color.FromArgb(100, Colors.LightGray.R, Colors.LightGray.G, Colors.LightGray.B);
            keepOutAreaAnnotation.Fill.Style = RectFillStyle.ColorOnly;
            keepOutAreaAnnotation.Shadow.Visible = false;
            keepOutAreaAnnotation.BorderLineStyle.Width = 5;
            keepOutAreaAnnotation.BorderLineStyle.Color = Colors.Red;
            // The number follows the current count, so after a delete the labels may repeat.
            keepOutAreaAnnotation.Text = $"Area {keepOutAreaAnnotations.Count + 1}";
            keepOutAreaAnnotation.TextStyle.Color = Colors.Teal;
            keepOutAreaAnnotation.LocationCoordinateSystem = CoordinateSystem.AxisValues;
            // The midpoint of the corners, whichever order they are given in. Example: x1 = 50 and
            // x2 = -50 give x = 0.
            var x = Math.Min(x1, x2) + (Math.Max(x1, x2) - Math.Min(x1, x2)) / 2;
            var y = Math.Min(y1, y2) + (Math.Max(y1, y2) - Math.Min(y1, y2)) / 2;
            keepOutAreaAnnotation.LocationAxisValues.SetValues(x, y);
            keepOutAreaAnnotation.Sizing = AnnotationXYSizing.AxisValuesBoundaries;
            // The argument order here is x1, x2, y1, y2, unlike the parameter order of this
            // method.
            keepOutAreaAnnotation.AxisValuesBoundaries.SetValues(x1, x2, y1, y2);
            keepOutAreaAnnotation.TargetMoveByMouse = false;
            keepOutAreaAnnotation.AnchorAdjustByMouse = false;
            keepOutAreaAnnotation.RotateByMouse = false;
            
            SetResetKeepoutAreasEvents(true, keepOutAreaAnnotation);
            keepOutAreaAnnotation.MouseHighlight = MouseOverHighlight.None;
            
            keepOutAreaAnnotations.Add(keepOutAreaAnnotation);
            Annotations.Add(keepOutAreaAnnotation);

            UIEndUpdate();
        }

        /// <summary>
        /// Clears the selection of keep out area annotations.
        /// </summary>
        private void ClearSelection(AnnotationXY selectedKeepOutArea)
        {
            foreach (var keepOutAreaAnnotation in keepOutAreaAnnotations)
            {
                if (selectedKeepOutArea != keepOutAreaAnnotation)
                {
                    keepOutAreaAnnotation.Selected = false;
                    keepOutAreaAnnotation.Shadow.Visible = false;
                    keepOutAreaAnnotation.Fill.Style = RectFillStyle.ColorOnly;
                }
            }
        }

        /// <summary>
        /// Add the floor plan image.
        /// </summary>
        private void AddFloorPlan()
        {
            UIBeginUpdate();

            try
            {
                floorPlanWidthInCm = floorPlanData.WidthCm;
                floorPlanHeightInCm = floorPlanData.HeightCm;

                var fileUri = new Uri(floorPlanData.FloorPlanFile);
                floorPlan = new AnnotationXY();
                floorPlan.Fill.Bitmap.Image = BitmapFrame.Create(fileUri);
                floorPlan.Sizing = AnnotationXYSizing.ScreenCoordinates;

                // Pixels per cm for the current X axis range; the saved width in cm times this
                // ratio is the width in pixels. Example: 1000 px over 200000 cm gives 0.005 px per
                // cm, so 40000 cm becomes 200 px.
                var xCoordDistance = XValueToCoord(MaxX) - XValueToCoord(MinX);
                float xValueDistance = MaxX - MinX;
                floorPlan.SizeScreenCoords.Width =
                    Math.Abs(xCoordDistance / xValueDistance * floorPlanData.WidthCm);
                // A width of zero here means no width has been saved yet, so the image is marked
                // as modified to let the computed default size be saved.
                if (floorPlan.SizeScreenCoords.Width == 0)
                {
                    IsModified = true;
                    // Initial width is zero, the default width must be set for the image.
                    floorPlan.SizeScreenCoords.Width =
                        floorPlan.Fill.Bitmap.Image.PixelWidth < MaxX
                            ? floorPlan.Fill.Bitmap.Image.PixelWidth
                            : MaxX;
                    // The fallback value is in pixels but is stored as the width in cm, so the
                    // default image is treated as one cm per pixel.
                    floorPlanWidthInCm = floorPlan.SizeScreenCoords.Width;
                }

                var yCoordDistance = Math.Abs(YValueToCoord(MaxY) - YValueToCoord(MinY));
                float yValueDistance = MaxY - MinY;
                floorPlan.SizeScreenCoords.Height = Math.Abs(yCoordDistance * floorPlanData.HeightCm /
                                                             yValueDistance);
                if (floorPlan.SizeScreenCoords.Height == 0)
                {
                    IsModified = true;
                    // Initial height is zero, the default height must be set for the image.
                    floorPlan.SizeScreenCoords.Height =
                        floorPlan.Fill.Bitmap.Image.PixelHeight < MaxY
                            ? floorPlan.Fill.Bitmap.Image.PixelHeight
                            : MaxY;
                    floorPlanHeightInCm = floorPlan.SizeScreenCoords.Height;
                }

                // The visible Y range is widened only when half the plan height goes past the
                // default limit, adding 10 cm of margin on each side. Example: a height of 1500
                // gives a limit of (1500 + 20) / 2 = 760, so the range is -760 to 760.
                DefaultMaxZoomXY = DefaultMaxZoomXYVal < floorPlanHeightInCm / 2
                    ? (floorPlanHeightInCm + 20) / 2
                    : DefaultMaxZoomXYVal;
                // The zoom range is kept symmetric around zero.
                DefaultMinZoomXY = DefaultMaxZoomXY * -1;

                floorPlan.LocationCoordinateSystem = CoordinateSystem.AxisValues;
                floorPlan.LocationAxisValues.SetValues(floorPlanData.CenterXCm, floorPlanData.CenterYCm);
                floorPlan.RotateAngle = floorPlanData.RotationDegrees;

                floorPlan.Fill.Style = RectFillStyle.Bitmap;
                floorPlan.Fill.Color = Colors.Transparent;
                floorPlan.Fill.GradientFill = GradientFill.Linear;
                floorPlan.Fill.Bitmap.Layout = BitmapFillLayout.Stretch;

                floorPlan.Style = AnnotationStyle.Rectangle;
                floorPlan.MouseInteraction = true;
                floorPlan.RotateByMouse = true;
                floorPlan.ResizeByMouse = true;
                floorPlan.AnchorAdjustByMouse = true;
                // Only the image itself can be dragged, rotated and resized; the arrow target
                // stays fixed.
                floorPlan.TargetMoveByMouse = false;
                floorPlan.MouseHighlight = MouseOverHighlight.Simple;

                // The image is drawn behind the series and axes so grid lines and keep-out areas
                // stay visible on top of it.
                floorPlan.Behind = true;
                floorPlan.RenderBehindAxes = true;
                floorPlan.ClipInsideGraph = false;
                floorPlan.Shadow.Visible = false;

                floorPlan.TextStyle.Visible = false;
                floorPlan.ArrowLineStyle.Color = Colors.Transparent;
                floorPlan.BorderVisible = false;

                floorPlan.Visible = true;

                SetResetFloorPlanEvents(true, floorPlan);

                Annotations.Add(floorPlan);
            }
            catch (Exception)
            {
                // No floor plan found; the partly built annotation is discarded.
                floorPlan?.Dispose();
                floorPlan = null;
            }

            // Outside the try block so that every UIBeginUpdate is paired with an end, even when
            // the image fails to load.
            UIEndUpdate();
        }

        /// <summary>
        /// Method for adjustin when the axes ranges changed.
        /// </summary>
        public void OnXYRangeChanged()
        {
            // Range changes raised while the view is being set up are ignored until
            // OnViewInitialRender has finished.
            if (isFinishedInit)
            {
                if (floorPlan != null)
                {
                    ScaleFloorPlan();
                }
            }
        }

        /// <summary>
        /// Scales the floor plan based on the axes values.
        /// </summary>
        private void ScaleFloorPlan()
        {
            // These starting values are overwritten, because GetScaledFloorPlanCoordinates assigns
            // both ref parameters without reading them.
            var width = (float) floorPlanData.WidthCm;
            var height = (float) floorPlanData.HeightCm;

            GetScaledFloorPlanCoordinates(ref width, ref height);

            floorPlan.SizeScreenCoords.SetValues(width, height);
        }

        /// <summary>
        /// Gets the coordinates of the floor plan image based on the current plotting area coordinates.
        /// </summary>
        /// <param name="width">scaled width in cm</param>
        /// <param name="height">scaled height in cm</param>
        private void GetScaledFloorPlanCoordinates(ref float width, ref float height)
        {
            // Measured as the span between the plan's two edges, centred on the saved centre, so
            // the pixel size follows zoom and pan. Only the difference between the two points
            // matters, so moving the centre does not change the size.
            width = Math.Abs(XValueToCoord(floorPlanData.CenterXCm + floorPlanWidthInCm / 2) -
                             XValueToCoord(floorPlanData.CenterXCm - floorPlanWidthInCm / 2));
            height = Math.Abs(YValueToCoord(floorPlanData.CenterYCm - floorPlanHeightInCm / 2) -
                              YValueToCoord(floorPlanData.CenterYCm + floorPlanHeightInCm / 2));
        }

        /// <summary>
        /// Method called when the mouse is clicked on the chart.
        /// </summary>
        /// <param name="point">mouse point</param>
        public void OnMouseClick(Point point)
        {
            var xVal = point.X;
            var yVal = point.Y;
            XValue = xVal.ToString("N");
            YValue = yVal.ToString("N");
        }

        /// <summary>
        /// Floor plan annotation modified.
        /// </summary>
        /// <param name="floorPlan">annotation floor plan</param>
        public void OnFloorplanModified(AnnotationXY floorPlan)
        {
            if (floorPlan == this.floorPlan)
            {
                IsModified = true;
            }
        }

        /// <summary>
        /// Called when the floor plan is resized
        /// </summary>
        /// <param name="floorPlan">changed annotation floor plan</param>
        public void OnFloorPlanResized(AnnotationXY floorPlan)
        {
            // Resize events from any other annotation, or arriving after the dialog has closed,
            // are ignored.
            if (this.floorPlan == null || floorPlan != this.floorPlan)
                return;

            IsModified = true;
            // Keeps the cm size in step with a resize made by mouse, so that later rescaling on
            // zoom keeps the new size rather than the loaded one.
            floorPlanWidthInCm =
                Math.Abs((MaxX - MinX) / (XValueToCoord(MaxX) - XValueToCoord(MinX)) * this.floorPlan.SizeScreenCoords.Width);
            floorPlanHeightInCm = Math.Abs((MaxY - MinY) / (YValueToCoord(MaxY) - YValueToCoord(MinY)) *
                                           this.floorPlan.SizeScreenCoords.Height);
        }
        #endregion
    }
}
