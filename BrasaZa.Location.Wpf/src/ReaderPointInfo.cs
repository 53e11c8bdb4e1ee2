/*
 * Represents one tag point reported by a reader. It stores the EPC, the reader, a colour, the
 * current coordinate and visibility, and a concurrent queue of reported positions. Producers
 * enqueue position and visibility pairs, and a consumer advances them one at a time into
 * Coordinate and IsVisible.
 */
using BrasaZa.DataSources.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BrasaZa.Location.Wpf
{
    public class ReaderPointInfo
    {
        /// <summary>
        /// Stays true until a dequeued pair overrides it.
        /// </summary>
        public bool IsVisible { get; internal set; } = true;

        public ReaderPointInfo()
        {
            TagLines = new HashSet<LineInfo>();
            Coordinates = new ConcurrentQueue<Tuple<Point, bool>>();
        }

        public IDataSource Reader { get; set; }

        public string Epc { get; set; }

        public Color PointColor { get; set; }

        public Point Coordinate { get; set; }
        /// <summary>
        /// First-in, first-out pairs of reported position and visibility.
        /// </summary>
        public ConcurrentQueue<Tuple<Point, bool>> Coordinates { get; private set; }

        public void EnqueueReportedPosition(Point newPosition, bool isVisible)
        {
            Coordinates.Enqueue(new Tuple<Point, bool>(newPosition, isVisible));
        }

        /// <summary>
        /// Applies the oldest queued pair. An empty queue leaves Coordinate and IsVisible
        /// unchanged.
        /// </summary>
        public void DequeueReportedPosition()
        {
            if (Coordinates.TryDequeue(out Tuple<Point, bool> latestCoordinate))
            {
                Coordinate = latestCoordinate.Item1;
                IsVisible = latestCoordinate.Item2;
            }
        }

        public HashSet<LineInfo> TagLines { get; set; }

        /// <summary>
        /// Converts copies of X and Y, so Coordinate itself is not changed, and formats them to two
        /// decimals. Reader must be set, since its DisplayName is read.
        /// </summary>
        public override string ToString()
        {
            var coord_x = Coordinate.X;
            var coord_y = Coordinate.Y;
            PositionDisplayUnitHelper.GetPositionInCurrentUnit(ref coord_x, ref coord_y);

            return $"{Epc}, ({coord_x:F2}, {coord_y:F2}),\n {Reader.DisplayName}";
        }
    }
}
