using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Annotations;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Maps;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    public interface ILocationView
    {   
        /// <summary>
        /// Holds the Background/DarkTheme value
        /// </summary>
        bool IsDarkTheme { get; set; }
        /// <summary>
        /// Sets chart X Axis BitmapFrame with full resolution image.
        /// </summary>
        BitmapFrame XarrayBitmapFrame { get; set; }

        /// <summary>
        /// Sets text colors boundary
        /// </summary>
        Color ThemeForeColor { get; set; }

        /// <summary>
        /// The map layer drawn behind the floor plan chart.
        /// </summary>
        Map Maps { get; set; }
        /// <summary>
        /// Graph.
        /// </summary>
        ViewXY XYView { get; set; }

        /// <summary>
        /// Chart XAxis
        /// </summary>
        AxisX XAxis { get; set; }
        /// <summary>
        /// Y axis paired with XAxis; both bound the plotted centimetre range.
        /// </summary>
        AxisY YAxis { get; set; }

        /// <summary>
        /// To maintain reader annotations to track mouse clicks and move events.
        /// </summary>
        List<AnnotationXY> ReaderAnnotations { get;  }

        /// <summary>
        /// Called after the main view has completed rendering for the first time.
        /// Can be used to do late initialization once we know the view is ready.
        /// </summary>
        void OnViewInitialRender();
        /// <summary>
        /// When mouse click is detected on graph.
        /// </summary>
        void OnMouseClick(Point point);
        /// <summary>
        /// The coordinates are chart values, not screen pixels.
        /// </summary>
        void OnMouseMove(double x, double y);
        /// <summary>
        /// Raised when the axis range changes so overlays can be redrawn for the new range.
        /// </summary>
        void OnRangeChanged();
        /// <summary>
        /// Raised when the view is resized; layout-dependent elements need recomputing.
        /// </summary>
        void OnSizeChanged();

        /// <summary>
        /// The sender is the reader annotation hit, one of ReaderAnnotations.
        /// </summary>
        void OnReaderMouseClick(object sender);
        /// <summary>
        /// Starts hover highlighting for the reader annotation in sender.
        /// </summary>
        void OnReaderMouseOverOn(object sender);
        /// <summary>
        /// Ends hover highlighting started by OnReaderMouseOverOn.
        /// </summary>
        void OnReaderMouseOverOff(object sender);

        /// <summary>
        /// Action to initialize Location View normal status when reset.
        /// </summary>
        Action InitializeView { get; set; }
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
        /// The bool selects attaching (true) or detaching (false) mouse handlers on the given
        /// reader annotation.
        /// </summary>
        Action<bool,AnnotationXY> SetResetReaderEvents { get; set; }
    }
}
