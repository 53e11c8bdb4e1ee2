// Stand-in for the chart library's series event markers, written from the calls this program makes: a marker at
// axis values on a series, drawn as its symbol and its label.
using System.Collections.Generic;
using Arction.Wpf.SemibindableCharting.Titles;

namespace Arction.Wpf.SemibindableCharting.EventMarkers
{
    public class SeriesMarkerPointShapeStyle : PointShapeStyle { }

    public class SeriesEventMarker
    {
        /// <summary>Held only: markers take no mouse input.</summary>
        public bool MouseInteraction { get; set; }

        public bool MoveByMouse { get; set; }

        public EventMarkerTitle Label { get; set; } = new EventMarkerTitle();

        public SeriesMarkerPointShapeStyle Symbol { get; set; } = new SeriesMarkerPointShapeStyle();

        public bool Visible { get; set; } = true;

        public double XValue { get; set; }

        public double YValue { get; set; }
    }

    public class SeriesEventMarkerCollection : List<SeriesEventMarker> { }
}
