/*
 * Describes a floor plan (image file, centre, size, rotation, grid lines) and keeps rectangular
 * keep-out areas that push points out of themselves. KeepOutAreas parses text made of
 * "x1,y1,x2,y2" lines into GraphicsRegion objects and writes them back in the same form, so the
 * text round-trips. To test a point, a region sorts its corners into min and max bounds and, if
 * the point lies inside, moves it past the nearest edge by a shift distance. The Ex variants try
 * further edges when the moved point lands inside another region. Parsing is skipped once IsLoaded
 * is set unless forced, and Clear resets that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace BrasaZa.Location.Wpf
{
    public class CustomFloorPlanData
    {
        public bool VisibleGridLines { get; set; }

        public string FloorPlanFile { get; set; }

        public double CenterXCm { get; set; }

        public double CenterYCm { get; set; }

        public uint HeightCm { get; set; } = 800;

        public uint WidthCm { get; set; } = 800;

        public uint RotationDegrees { get; set; }

        public List<GraphicsRegion> KeepOutAreas { get; set; }
    }

    /// <summary>
    /// An axis-aligned rectangle given by two opposite corners in any order; both point tests sort
    /// the corners into min and max before comparing.
    /// </summary>
    public class GraphicsRegion
    {
        private double _x1;
        private double _y1;
        private double _x2;
        private double _y2;

        public GraphicsRegion(double x1, double y1, double x2, double y2)
        {
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
        }

        public double X1
        {
            get { return _x1; }
            set { _x1 = value; }
        }
        public double Y1
        {
            get { return _y1; }
            set { _y1 = value; }
        }
        public double X2
        {
            get { return _x2; }
            set { _x2 = value; }
        }
        public double Y2
        {
            get { return _y2; }
            set { _y2 = value; }
        }

        /// <summary>
        /// Returns true if p lies inside or on the border, and then moves p to shiftOut units
        /// beyond the nearest edge, changing one coordinate only. Ties go to left, then right, then
        /// down (smaller Y), then up. Example: corners (0,0) and (100,50), p=(10,30), shiftOut 20
        /// gives distances 10, 90, 30 and 20, so p becomes (-20,30). A point outside is left as it
        /// is and false is returned.
        /// </summary>
        public bool IsWithinRegion(ref System.Windows.Point p, uint shiftOut)
        {
            var maxX = System.Math.Max(_x1, _x2);
            var minX = System.Math.Min(_x1, _x2);
            var maxY = System.Math.Max(_y1, _y2);
            var minY = System.Math.Min(_y1, _y2);

            var retVal = p.X >= minX && p.X <= maxX && p.Y >= minY && p.Y <= maxY;
            if (retVal)
            {
                var fromLeft = System.Math.Abs(p.X - minX);
                var fromRight = System.Math.Abs(maxX - p.X);
                var fromDown = System.Math.Abs(p.Y - minY);
                var fromUp = System.Math.Abs(maxY - p.Y);

                var closest = System.Math.Min(System.Math.Min(System.Math.Min(fromLeft, fromRight), fromDown), fromUp);

                if (closest == fromLeft)
                {
                    // Shift to left
                    p.X = minX - shiftOut;
                }
                else if(closest == fromRight)
                {
                    // Shift to right
                    p.X = maxX + shiftOut;
                }
                else if(closest == fromDown)
                {
                    // Shift to down
                    p.Y = minY - shiftOut;
                }
                else
                {
                    // Shift to up
                    p.Y = maxY + shiftOut;
                }
            }
            return retVal;            
        }

        /// <summary>
        /// Like IsWithinRegion, but tries the edges nearest-first and checks each moved point
        /// against the siblings. Returns false if p was outside, or once a shift puts p inside no
        /// sibling. Returns true only when p was inside and all four shifts landed in a sibling,
        /// leaving p at the last shift tried.
        /// </summary>
        public bool IsWithinRegionEx(ref System.Windows.Point p, uint shiftOut, IEnumerable<GraphicsRegion> siblings)
        {
            var maxX = System.Math.Max(_x1, _x2);
            var minX = System.Math.Min(_x1, _x2);
            var maxY = System.Math.Max(_y1, _y2);
            var minY = System.Math.Min(_y1, _y2);

            var retVal = p.X >= minX && p.X <= maxX && p.Y >= minY && p.Y <= maxY;
            if (retVal)
            {
                var fromLeft = System.Math.Abs(p.X - minX);
                var fromRight = System.Math.Abs(maxX - p.X);
                var fromDown = System.Math.Abs(p.Y - minY);
                var fromUp = System.Math.Abs(maxY - p.Y);

                var distanceList = new List<double> { fromLeft, fromRight, fromDown, fromUp };

                // Process the closest to the origin point, recursively if needs to.
                while (distanceList.Count > 0)
                {
                    // Shifts are not undone, so an X change from an earlier pass stays when a
                    // later pass changes Y, and the point can end up beyond a corner. When two
                    // distances are equal, the first matching branch below is taken each time that
                    // value comes up.
                    var closest = distanceList.Min();

                    if (closest == fromLeft)
                    {
                        // Shift to left
                        p.X = minX - shiftOut;
                    }
                    else if (closest == fromRight)
                    {
                        // Shift to right
                        p.X = maxX + shiftOut;
                    }
                    else if (closest == fromDown)
                    {
                        // Shift to down
                        p.Y = minY - shiftOut;
                    }
                    else
                    {
                        // Shift to up
                        p.Y = maxY + shiftOut;
                    }

                    retVal = false;

                    // Find out if the shifted point is part of any of the siblings
                    var pp = new System.Windows.Point(p.X, p.Y);
                    // The test runs on a copy because IsWithinRegion moves its argument, and p
                    // must keep this region's shift.
                    foreach (var sibling in siblings)
                    {
                        if (sibling.IsWithinRegion(ref pp, shiftOut))
                        {
                            retVal = true;
                            break;
                        }
                    }

                    if (!retVal)
                    {
                        // This point is not part of any of the siblings.
                        break;
                    }

                    // We need to process the remaining closest points.
                    distanceList.Remove(closest);
                }

                if (distanceList.Count == 0)
                {
                    // This point is part of one of the siblings, so we don't need to shift it
                    // because all the surrounding points were found to be part of the siblings.
                    retVal = true;
                }
            }
            return retVal;
        }

        public override string ToString()
        {
            // Writes x1,y1,x2,y2 in the same comma order that LinesIntoRegions reads back. The
            // number format is culture-invariant.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", _x1, _y1, _x2, _y2);
        }
    }

    /// <summary>
    /// Holds the keep-out regions loaded from text. Replacing the list through Areas sets
    /// IsModified; editing the list in place does not.
    /// </summary>
    public class KeepOutAreas
    {
        /// <summary>
        /// Default push-out distance, used both by ShiftOut and as the parameter default of the two
        /// point tests.
        /// </summary>
        private const uint ShiftOutDefault = 20;
        private List<GraphicsRegion> _regions = new List<GraphicsRegion>();

        public KeepOutAreas()
        {
        }

        public bool IsModified { get; set; }

        public bool IsLoaded { get; set; }

        public uint ShiftOut { get; set; } = ShiftOutDefault;

        public List<GraphicsRegion> Areas
        {
            get { return _regions; }
            set 
            {
                _regions = value;
                IsModified = true;
            }
        }

        /// <summary>
        /// Passes force, so the text is parsed even when IsLoaded is already set.
        /// </summary>
        public void Load(string keepOutAreas)
        {
            TryParseKeepOutAreasString(keepOutAreas, true);
        }

        /// <summary>
        /// Without force, text is parsed only while nothing is loaded; otherwise this returns true
        /// and leaves the regions alone. The regions are cleared first, so a failed parse leaves an
        /// empty list. A null string throws inside the try, which makes both the result and
        /// IsLoaded false.
        /// </summary>
        public bool TryParseKeepOutAreasString(string keepOutAreas, bool force = false)
        {
            if (!force && IsLoaded)
            {
                return true;
            }

            _regions.Clear();
            bool ready = false;
            try
            {
                // Splitting on '\n' alone leaves a '\r' on lines written by ToString's AppendLine;
                // the Float number style accepts it as trailing white space.
                var lines = keepOutAreas.Split('\n');
                var count = lines.Count();
                LinesIntoRegions(lines);
                ready = true;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
            IsLoaded = ready;
            return ready;
        }

        /// <summary>
        /// Adds a region for each line holding exactly four numbers and skips blank lines and lines
        /// starting with "//". The returned count adds up skipped and parsed lines, while lines
        /// that fail to parse are dropped and not counted. Example: "// a", "0,0,10,10", "1,2,3"
        /// gives one region and a count of 2.
        /// </summary>
        internal int LinesIntoRegions(IEnumerable<string> lines)
        {
            int nComments = 0;
            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line) || line.StartsWith("//"))
                {
                    ++nComments;
                    continue;
                }
                var coords = line.Split(',');
                double x1, y1, x2, y2;
                if (coords.Length == 4 &&
                    TryParseCoordinate(coords[0], out x1) &&
                    TryParseCoordinate(coords[1], out y1) &&
                    TryParseCoordinate(coords[2], out x2) &&
                    TryParseCoordinate(coords[3], out y2))
                {
                    _regions.Add(new GraphicsRegion(x1, y1, x2, y2));
                    ++nComments;
                }
            }
            return nComments;
        }

        /// <summary>
        /// Reads a number as ToString writes it (culture-invariant), or else in the current culture, in
        /// which text saved before was written (e.g. a Swedish -50 has a Unicode minus sign).
        /// </summary>
        private static bool TryParseCoordinate(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ||
                   double.TryParse(text, out value);
        }

        /// <summary>
        /// Writes one region per line; an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var kp in _regions)
            {
                sb.AppendLine(kp.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Serializes before clearing, then marks the data unmodified and, through Clear, not
        /// loaded.
        /// </summary>
        public string ReturnStringAndClear()
        {
            var text = ToString();
            Clear();
            IsModified = false;
            return text;
        }

        /// <summary>
        /// Resetting IsLoaded lets the next TryParseKeepOutAreasString call parse without force.
        /// </summary>
        public void Clear()
        {
            if (_regions.Count > 0)
            {
                _regions.Clear();
            }
            IsLoaded = false;
        }

        /// <summary>
        /// Pushes p out of the first region that contains it and stops there. The moved point is
        /// not tested against the remaining regions, so it can land inside another one. Without an
        /// argument, shiftOut is the constant rather than the ShiftOut property.
        /// </summary>
        public void IsWithinAnyArea(ref System.Windows.Point p, uint shiftOut = ShiftOutDefault)
        {
            foreach (var region in _regions)
            {
                if (region.IsWithinRegion(ref p, shiftOut))
                {
                    // This point is part of one of the keep out areas
                    return;
                }
            }
        }

        /// <summary>
        /// Tests p against each region, with all the other regions as siblings; the copy drops the
        /// region itself by reference. A region that pushes p to a free spot returns false, so the
        /// loop goes on and tests the moved point against later regions. Returns true at the first
        /// region that could not free the point.
        /// </summary>
        public bool IsWithinAnyAreaEx(ref System.Windows.Point p, uint shiftOut = ShiftOutDefault)
        {
            bool retVal = false;
            foreach (var region in _regions)
            {
                var otherRegions = _regions.ToList();
                otherRegions.Remove(region);
                if (region.IsWithinRegionEx(ref p, shiftOut, otherRegions))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
    }
}
