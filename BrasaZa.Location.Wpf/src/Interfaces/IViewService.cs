using System;
using System.Windows;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;

namespace BrasaZa.Location.Wpf.Interfaces
{
    public interface IViewService
    {
        /// <summary>
        /// Called after the main view has completed rendering for the first time.
        /// Can be used to do late initialization once we know the view is ready.
        /// </summary>
        void OnViewInitialRender();
        /// <summary>
        /// The point is given in chart coordinates for the click.
        /// </summary>
        void OnMouseClick(Point point);
        void OnXYRangeChanged();

        void OnKeepoutAreaModified(AnnotationXY keepoutArea);
        void OnKeepoutAreaSelected(AnnotationXY selectedKeepoutArea);
        void OnFloorplanModified(AnnotationXY floor);
        void OnFloorPlanResized(AnnotationXY floorPlan);

        /// <summary>
        /// Action to control the UI Update.
        /// </summary>
        Action UIBeginUpdate { get; set; }
        /// <summary>
        /// Action to control the UI Update.
        /// </summary>
        Action UIEndUpdate { get; set; }
        /// <summary>
        /// Gets or Sets the Action to layout the UI elements.
        /// </summary>
        Action UpdateLayout { get; set; }
        /// <summary>
        /// The bool selects attaching (true) or detaching (false) the handlers for the given
        /// annotation.
        /// </summary>
        Action<bool,AnnotationXY> SetResetKeepoutAreasEvents { get; set; }
        Action<bool, AnnotationXY> SetResetFloorPlanEvents { get; set; }
        /// <summary>
        /// Chart XAxis
        /// </summary>

        AxisX XAxis { get; set; }
        AxisY YAxis { get; set; }
        /// <summary>
        /// Func to map X coordinate.
        /// </summary>
        Func<double, float> XValueToCoord { get; set; }
        /// <summary>
        /// Converts a screen coordinate back to a whole-number axis value, so fractions are lost in
        /// a round trip through XValueToCoord.
        /// </summary>
        Func<float, int> XCoordToValue { get; set; }
        /// <summary>
        /// Func to map Y coordinate.
        /// </summary>
        Func<double, float> YValueToCoord { get; set; }
        /// <summary>
        /// The Y-axis counterpart of XCoordToValue, with the same loss of fractions.
        /// </summary>
        Func<float, int> YCoordToValue { get; set; }

    }
}
