/*
 * Session timer driven by a 10 ms render-priority dispatcher tick. After Start, each tick
 * recomputes the elapsed time from the start timestamp and raises both a property change and
 * TimeElapsed. Stop halts the ticks. Reset only zeroes the shown value.
 */
using System;
using System.Windows.Threading;
using Prism.Mvvm;
using BrasaZa.Showcases.Interfaces;

namespace BrasaZa.Showcases.Wpf
{
    public class SessionStopwatch : BindableBase, ISessionStopwatch
    {
        private DateTimeOffset _startTime;
        private TimeSpan _elapsedTime;

        private readonly TimeSpan _interval = TimeSpan.FromMilliseconds(10);
        private readonly DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Render);

        public SessionStopwatch()
        {
            _timer.Interval = _interval;
            _timer.Tick += (sender, args) =>
            {
                // Time is measured against the wall clock, not by counting ticks, so late ticks
                // add no drift. For example, a tick arriving 10.4 s after Start shows 10.4 s.
                ElapsedTime = DateTimeOffset.Now - _startTime;
                OnTimeElapsed(ElapsedTime);
            };
            ElapsedTime = TimeSpan.Zero;
        }

        public void Start()
        {
            // A new start time is taken on every call, so starting after Stop counts from zero
            // again instead of resuming.
            _startTime = DateTimeOffset.Now;
            _timer.Start();
        }

        public void Stop() => _timer.Stop();

        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            private set { SetProperty(ref _elapsedTime, value); }
        }

        public event EventHandler<TimeElapsedEventArgs> TimeElapsed;

        public void Reset()
        {
            ElapsedTime = TimeSpan.Zero;
        }

        protected virtual void OnTimeElapsed(TimeSpan elapsedTime)
        {
            TimeElapsed?.Invoke(this, new TimeElapsedEventArgs(elapsedTime));
        }
    }
}
