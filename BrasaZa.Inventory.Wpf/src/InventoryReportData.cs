/*
 * Holds the running figures for one tag, keyed by EPC plus TID, as a bindable row. The constructor
 * stores the first-seen time and sends the first report through NewTagRead, the same path each
 * later read takes. Each read updates antenna, lowest transmit power, phase and Doppler (null
 * values skipped), the read count and the RSSI statistics, and then restarts the stale animation.
 * The static PauseEvent is shared by all instances: RaisePauseEvent puts each subscribed row into
 * the Pause animation and unsubscribes it. After that, later reads for that row leave the
 * animation at Stop.
 */
using System;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.Infrastructure;
using Prism.Mvvm;

namespace BrasaZa.Inventory.Wpf
{
    public class InventoryReportData : BindableBase, IData
    {
        private InventoryTagReport _inventoryTagReport;
        private int _readCount;
        private bool _isPaused;
        private double? _phaseAngle;
        private double? _dopplerFrequency;
        private int _antenna;
        private double _minTxPower;
        private StaleAnimation _staleAnimationState;
        private string _lastReadFrom;
        private double? _lastRssi;
        private double? _rssiAverage;
        private double? _rssiMaximum;
        private double _rssiMinimum;
        private TimeSpan _lastSeenTime;
        private TimeSpan _timeSinceLastSeen;
        private int _rowNumber;

        /// <summary>
        /// Static, so one raise reaches every instance subscribed at that moment. Instances built
        /// after a raise subscribe again.
        /// </summary>
        internal static event EventHandler PauseEvent;

        public InventoryReportData(InventoryTagReport inventoryTagReport, TimeSpan firstSeenTimeSpan)
        {
            _inventoryTagReport = inventoryTagReport;
            FirstSeenTime = firstSeenTimeSpan;
            NewTagRead(inventoryTagReport, firstSeenTimeSpan);
            // The static event holds a reference to this instance until the handler removes
            // itself.
            PauseEvent += InventoryReportData_PauseEvent;
        }

        private void InventoryReportData_PauseEvent(object sender, EventArgs e)
        {
            _isPaused = true;
            StaleAnimationState = StaleAnimation.Pause;
            // The handler unsubscribes itself, so each instance is paused at most once.
            PauseEvent -= InventoryReportData_PauseEvent;
        }

        public Epc Epc => _inventoryTagReport.Epc;

        public double? PhaseAngle
        {
            get => _phaseAngle;
            private set
            {
                // A report with no phase keeps the last known phase instead of clearing it.
                // DopplerFrequency below follows the same rule.
                if (value == _phaseAngle || value == null)
                    return;
                SetProperty(ref _phaseAngle, value);
            }
        }

        public double? DopplerFrequency
        {
            get => _dopplerFrequency;
            private set
            {
                if (value == _dopplerFrequency || value == null)
                    return;
                SetProperty(ref _dopplerFrequency, value);
            }
        }

        public int Antenna
        {
            get => _antenna;
            private set => SetProperty(ref _antenna, value);
        }

        public double MinTxPower
        {
            get => _minTxPower;
            private set
            {
                // Zero means "not yet set", so the first reading is taken as it is. After that the
                // smallest value is kept. For example, 30, then 25, then 28 leaves 25.
                if (_minTxPower == 0)
                    SetProperty(ref _minTxPower, value);
                else
                    SetProperty(ref _minTxPower, Math.Min(_minTxPower, value));
            }
        }

        public int ReadCount
        {
            get => _readCount;
            private set => SetProperty(ref _readCount, value);
        }

        public void NewTagRead(InventoryTagReport inventoryTagReport, TimeSpan seenTime)
        {
            LastSeenTime = seenTime;
            Antenna = inventoryTagReport.AntennaId;
            MinTxPower = inventoryTagReport.TxPowerInDbm;
            PhaseAngle = inventoryTagReport.PhaseAngle;
            DopplerFrequency = inventoryTagReport.DopplerFrequency;
                
            RefreshTimeSinceLastSeen(seenTime);
            _inventoryTagReport = inventoryTagReport;
            // DataSource is a weak reference. If its target is gone, LastReadFrom becomes null.
            // Otherwise the nickname is used, or the hostname when the nickname is blank.
            LastReadFrom = inventoryTagReport.DataSource.TryGetTarget(out var ds)
                ? string.IsNullOrWhiteSpace(ds.Nickname) ? ds.Hostname : ds.Nickname
                : null;
            // ReadCount is incremented before the average, so the count passed in is ReadCount - 1,
            // the reads already in the mean.
            ReadCount++;
            LastRssi = inventoryTagReport.PeakRssiInDbm;
            // The first read seeds the average directly. Later reads are folded in through
            // TrueAverage.
            RssiAverage = RssiAverage == null
                ? inventoryTagReport.PeakRssiInDbm
                : TrueAverage(RssiAverage.Value, inventoryTagReport.PeakRssiInDbm, ReadCount - 1);
            RssiMaximum = RssiMaximum == null 
                ? inventoryTagReport.PeakRssiInDbm 
                : Math.Max(RssiMaximum.Value, inventoryTagReport.PeakRssiInDbm);
            // The minimum has no null seed. It starts at 0, and Math.Min keeps whichever value is
            // lower.
            RssiMinimum = Math.Min(RssiMinimum, inventoryTagReport.PeakRssiInDbm);
            
            // Setting Stop before Start makes SetProperty raise two changes, so the animation
            // restarts even when it was already at Start. A paused row returns after Stop.
            StaleAnimationState = StaleAnimation.Stop;
            
            if (_isPaused)
                return;
            StaleAnimationState = StaleAnimation.Start;
        }

        public void RefreshTimeSinceLastSeen(TimeSpan currentTime)
        {
            // NewTagRead passes the same time it stores in LastSeenTime, so this resets to zero. A
            // later time gives the elapsed interval.
            TimeSinceLastSeen = currentTime - LastSeenTime;
        }
        
        /// <summary>
        /// Averages in linear power, not in dB. Each dBm value becomes 10^(x/10), the old mean is
        /// weighted by count, the new value is added, the sum is divided by count+1, and the result
        /// is converted back. For example, -60 with count 1 and new -50 gives (1e-6 + 1e-5)/2 =
        /// 5.5e-6, which is about -52.6 dBm. A plain dB mean would give -55.
        /// </summary>
        private static double TrueAverage(double oldAverage, double newValue, int count) => 10 * Math.Log10(((Math.Pow(10, oldAverage / 10) * count) + Math.Pow(10, newValue / 10)) / (count + 1));


        public StaleAnimation StaleAnimationState
        {
            get => _staleAnimationState; 
            set => SetProperty(ref _staleAnimationState, value);
        }

        public static void RaisePauseEvent()
        {
            // The sender is null because the event is static. Nothing happens when no instance is
            // subscribed.
            PauseEvent?.Invoke(null, EventArgs.Empty);
        }

        public string LastReadFrom
        {
            get => _lastReadFrom;
            set => SetProperty(ref _lastReadFrom, value);
        }

        public double? LastRssi
        {
            get => _lastRssi;
            set => SetProperty(ref _lastRssi, value);
        }

        public double? RssiAverage
        {
            get => _rssiAverage;
            set => SetProperty(ref _rssiAverage, value);
        }

        public double? RssiMaximum
        {
            get => _rssiMaximum;
            set => SetProperty(ref _rssiMaximum, value);
        }

        public double RssiMinimum
        {
            get => _rssiMinimum;
            set => SetProperty(ref _rssiMinimum, value);
        }

        public TimeSpan FirstSeenTime { get; set; }
        public TimeSpan LastSeenTime
        {
            get => _lastSeenTime;
            set => SetProperty(ref _lastSeenTime, value);
        }
        public TimeSpan TimeSinceLastSeen
        {
            get => _timeSinceLastSeen;
            set => SetProperty(ref _timeSinceLastSeen, value);
        }

        public int RowNumber
        {
            get => _rowNumber;
            set => SetProperty(ref _rowNumber, value);
        }

        public Tid Tid => _inventoryTagReport.Tid;

        /// <summary>
        /// A null Tid gives null from ToString via ?., which string concatenation treats as empty.
        /// Such a key is the EPC text alone.
        /// </summary>
        public string EpcTidKey => _inventoryTagReport.Epc.ToString() + _inventoryTagReport.Tid?.ToString();
    }

}
