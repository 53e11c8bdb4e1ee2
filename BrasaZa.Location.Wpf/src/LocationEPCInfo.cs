using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Impinj.Location.Algorithms;
using BrasaZa.Location.Wpf.Converters;

namespace BrasaZa.Location.Wpf
{
    /// <summary>
    /// Tracks one tag's queue of solved positions and the interpolated position shown for it. Queue
    /// items are the position, a visibility flag, and whether to animate.
    /// </summary>
    public class LocationEPCInfo
    {
        #region Private Members
        private Queue<double> _averagingWindow = new Queue<double>();
        private Tuple<CalculatedPosition, bool, bool> _targetPositionInfo = null;
        #endregion

        #region Public Members
        public System.DateTime AnimStart { get; private set; } = DateTime.MinValue;
        #endregion

        #region Private Properties
        private ConcurrentQueue<Tuple<CalculatedPosition, bool, bool>> ComputedPositions { get; set; }
        #endregion

        #region Constructor
        public LocationEPCInfo()
        {
            ReaderPoints = new ConcurrentDictionary<Impinj.Location.Algorithms.Interfaces.IReader, ReaderPointInfo>();
            ComputedPositions = new ConcurrentQueue<Tuple<CalculatedPosition, bool, bool>>();
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Measures to the newest queued position, or else to the current one. It returns -1 if
        /// there is neither.
        /// </summary>
        public double GetDistanceTo(double x, double y)
        {
            CalculatedPosition pos;

            if (ComputedPositions.Count == 0)
            {
                if (CurrentComputedPosition == null)
                {
                    return -1;
                }
                else
                {
                    pos = CurrentComputedPosition;
                }
            }
            else
            {
                pos = ComputedPositions.Last().Item1;
            }
            return System.Math.Sqrt(System.Math.Pow(x - pos.Position.X, 2) + System.Math.Pow(y - pos.Position.Y, 2));
        }

        public void GetComputedPosition(ref Point currentPosition)
        {
            var pos = CurrentComputedPosition;
            // This throws if no position has been dequeued yet.
            currentPosition = LocationAlgorithmConverter.ToPoint(pos.Position);
        }

        public ConcurrentDictionary<Impinj.Location.Algorithms.Interfaces.IReader, ReaderPointInfo> ReaderPoints { get; set; }
        public int ComputedPointIndex { get; set; }
        /// <summary>
        /// This throws if ReaderPoints is empty.
        /// </summary>
        public Color PointColor { get { return ReaderPoints.Values.First().PointColor; } }
        public CalculatedPosition CurrentComputedPosition { get; set; }
        public double DisplayX { get; private set; }
        public double DisplayY { get; private set; }
        public bool IsVisible { get; internal set; }
        public bool DoAnimate { get; private set; }

        public void EnqueueComputedPosition(CalculatedPosition newComputedPosition, bool isVisible, bool isSkip)
        {
            if (newComputedPosition == null)
            {
                return;
            }
            var doAnimate = true;
            // A skip repeats the last known position with no animation. If nothing is known, the
            // given position is enqueued.
            if (isSkip)
            {
                // If this is a skip point, use the last position in the queue as the new point so there's no animation
                if (ComputedPositions.Count > 0)
                {
                    newComputedPosition = ComputedPositions.Last().Item1;
                }
                else
                {
                    newComputedPosition = CurrentComputedPosition ?? newComputedPosition;
                }
                doAnimate = false;
            }
            ComputedPositions.Enqueue(new Tuple<CalculatedPosition, bool, bool>(newComputedPosition, isVisible, doAnimate));
        }

        /// <summary>
        /// Keeps only the newest 10 confidence sums.
        /// </summary>
        public void AddConfidenceSum(double newConfidenceSum)
        {
            _averagingWindow.Enqueue(newConfidenceSum);
            if (_averagingWindow.Count > 10)
            {
                _averagingWindow.Dequeue();
            }
        }

        /// <summary>
        /// When smoothing is on, call this once per frame. A target is held for
        /// smoothMovementMilliseconds, then becomes the current position. Non-animating targets
        /// advance on the next frame.
        /// </summary>
        public void DequeueComputedPosition(bool isSmoothMovementEnabled, double smoothMovementMilliseconds)
        {
            if (isSmoothMovementEnabled)
            {
                // Animate between the last position and the next position
                var timeSinceStart = DateTime.Now - AnimStart;

                if ((CurrentComputedPosition == null) ||
                    (timeSinceStart.TotalMilliseconds >= smoothMovementMilliseconds) ||
                    _targetPositionInfo != null && !_targetPositionInfo.Item3) // Last target isn't animating, so we should advance position
                {
                    // We've taken at least the smooth movement time, so it's time to move on to the next computed position.
                    // Or we don't yet have a computed position, so initialize on the first of the list.
                    DequeueComputedPosition();
                    _targetPositionInfo = null;
                }

                if (_targetPositionInfo == null)
                {
                    try
                    {
                        // We've just arrived at a new computed position, so start the timer counting now
                        AnimStart = DateTime.Now;
                        // This makes the elapsed time about 0, so a new leg starts at the current
                        // position.
                        timeSinceStart = DateTime.Now - AnimStart;

                        // First() throws on an empty queue, and the catch leaves the tag with no
                        // target.
                        _targetPositionInfo = ComputedPositions.First();
                    }
                    catch (Exception)
                    {
                        _targetPositionInfo = null;
                    }
                }

                // If this is the last point in the animation set, don't worry about animating it, just leave
                // the point alone at its spot until the next point is ready to animate. This allows points to
                // animate even when they aren't new from the solver. (such as hiber mode without TagDataCache)
                if (_targetPositionInfo != null && _targetPositionInfo.Item3)
                {
                    // Smooth it out by interpolating between the current and previous point, depending on how much time has elapsed

                    var curVal = timeSinceStart.TotalMilliseconds / smoothMovementMilliseconds;

                    // Interpolate current position from prev position to target position based on cur time.
                    var targetPos = _targetPositionInfo.Item1;

                    var xOffset = (targetPos.Position.X - CurrentComputedPosition.Position.X) * curVal;
                    var yOffset = (targetPos.Position.Y - CurrentComputedPosition.Position.Y) * curVal;

                    DisplayX = CurrentComputedPosition.Position.X + xOffset;
                    DisplayY = CurrentComputedPosition.Position.Y + yOffset;
                }
            }
            else
            {
                DequeueComputedPosition();
            }
        }

        public void DequeueComputedPosition()
        {
            Tuple<CalculatedPosition, bool, bool> result = null;
            if (ComputedPositions.TryDequeue(out result))
            {
                CurrentComputedPosition = result.Item1;
                DisplayX = CurrentComputedPosition.Position.X;
                DisplayY = CurrentComputedPosition.Position.Y;
                IsVisible = result.Item2;
                DoAnimate = result.Item3;
            }
        }

        public void RemoveAllComputedPositions()
        {
            while (ComputedPositions.Count() > 0)
            {
                Tuple<CalculatedPosition, bool, bool> dummy;
                ComputedPositions.TryDequeue(out dummy);
            }
            while (_averagingWindow.Count > 0)
            {
                _averagingWindow.Dequeue();
            }
        }

        public double AverageConfidenceSum
        {
            get
            {
                var retVal = 0.0;
                if (_averagingWindow.Count > 0)
                {
                    retVal = _averagingWindow.Average();
                }
                return retVal;
            }

            // Setting this does not overwrite the value. It adds a sample to the 10-entry average.
            internal set
            {
                AddConfidenceSum(value);
            }
        }

        /// <summary>
        /// The last reader's Epc goes first, followed by the position in the current display unit,
        /// then the reader names. This throws if there is no current position.
        /// </summary>
        public override string ToString()
        {
            var retVal = new StringBuilder();
            var displayedTime = "";
            foreach (var readerPoint in ReaderPoints.Values)
            {
                displayedTime = readerPoint.Epc;

                retVal.Append("\n " + readerPoint.Reader.DisplayName);
            }

            double posX = CurrentComputedPosition.Position.X;
            double posY = CurrentComputedPosition.Position.Y;
            PositionDisplayUnitHelper.GetPositionInCurrentUnit(ref posX, ref posY);

            displayedTime += String.Format(", ({0:F2}, {1:F2}),", posX, posY);
            retVal.Append(".");

            retVal.Insert(0, displayedTime);
            return retVal.ToString();
        }
        #endregion
    }
}
