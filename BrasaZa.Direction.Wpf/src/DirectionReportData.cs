/*
 * Row model for one tag in the direction table. It wraps a DirectionTagReport and adds a
 * changeable last-seen sector and a seconds-in-view counter. A DispatcherTimer ticks once a second
 * and increments InViewTime, but only rows built from a UturnEntrance report start it. The owner
 * calls StopDispatcherTimer when a row is replaced or the showcase stops; until then the timer
 * keeps counting.
 */
using System;
using System.Windows.Threading;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Infrastructure;
using Prism.Mvvm;

namespace BrasaZa.Direction.Wpf
{
    public class DirectionReportData : BindableBase
    {
        private readonly DirectionTagReport _directionTagReport;

        private readonly DispatcherTimer _inViewTimer;
        private uint _inViewTime;

        public short _lastSeenSector;


        public DirectionReportData(DirectionTagReport directionTagReport)
        {
            _directionTagReport = directionTagReport;

            // A DispatcherTimer ticks on the dispatcher of the thread that creates it, so
            // InViewTime changes and their notifications happen on that thread.
            _inViewTimer = new DispatcherTimer();
            _inViewTimer.Tick += OnDispatcherTimerTick;
            _inViewTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _lastSeenSector = directionTagReport.LastSeenSector;
            // Exit and sector-change rows start with the timer stopped. Their InViewTime stays at
            // whatever value the owner copies in.
            if (directionTagReport.DirectionReportType == DirectionReportType.UturnEntrance)
            {
                _inViewTimer.Start();
            }
        }

        public Epc Epc => _directionTagReport.Epc;

        public DirectionReportType DirectionReportType => _directionTagReport.DirectionReportType;

        public byte FirstSeenSector => _directionTagReport.FirstSeenSector;

        public short LastSeenSector
        {
            get => _lastSeenSector;
            set => SetProperty(ref _lastSeenSector, value);
        }

        public uint InViewTime
        {
            get => _inViewTime;
            set => SetProperty(ref _inViewTime, value);
        }

        public DateTimeOffset FirstSeenTimestamp => _directionTagReport.FirstSeenTimestamp;

        public DateTimeOffset LastSeenTimestamp => _directionTagReport.LastSeenTimestamp;

        public void StopDispatcherTimer()
        {
            _inViewTimer.Stop();
        }

        /// <summary>
        /// Each one-second tick adds one to InViewTime, so a value carried over from a replaced row
        /// keeps counting. A new instance starts at zero.
        /// </summary>
        internal void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            InViewTime++;
        }
    }
}
