// Stand-in for the chart library's titles, written from the calls this program makes: a series title (held, not
// drawn) and an event marker's label, drawn on its fill colour, aligned to the marker's point (Center: centred on it,
// Left: starting at it; Bottom: ending at it, Top: starting at it).
using System.Windows.Media;

namespace Arction.Wpf.SemibindableCharting.Titles
{
    public class SeriesTitle
    {
        public bool Visible { get; set; } = true;
    }

    public class EventMarkerTitle
    {
        public Color Color { get; set; } = Colors.Black;

        public Fill Fill { get; } = new Fill();

        public bool Visible { get; set; } = true;

        public AlignmentHorizontal HorizontalAlign { get; set; }

        public AlignmentVertical VerticalAlign { get; set; }

        public string Text { get; set; }
    }
}
