/*
 * Wraps System.Timers.Timer behind IRunScenarioTimer so scenarios can use a substitute timer. The
 * inner timer's Elapsed is re-raised with this wrapper as sender, on the timer's thread-pool
 * thread. The interval is in milliseconds, and the timer repeats until Stop is called.
 */
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    internal class RunScenarioTimer : IRunScenarioTimer
    {
        private readonly Timer _timer;

        public RunScenarioTimer(TimeSpan interval)
        {
            _timer = new Timer(interval.TotalMilliseconds);
            _timer.Elapsed += TimerOnElapsed;
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            OnElapsed(e);
        }

        public double Interval
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        public event ElapsedEventHandler Elapsed;
        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Virtual so a subclass can change how ticks are forwarded.
        /// </summary>
        protected virtual void OnElapsed(ElapsedEventArgs e)
        {
            Elapsed?.Invoke(this, e);
        }
    }
}
