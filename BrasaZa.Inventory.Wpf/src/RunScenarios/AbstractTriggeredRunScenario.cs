/*
 * Runs timed on/off inventory cycles with a Stateless state machine driven by a one-second timer.
 * Activate enters StartDelayed, which resets the counters and hooks the timer. Once
 * StartDelaySeconds have elapsed the machine enters Run, then alternates between Run and Stopped
 * by elapsed seconds. Deactivate enters Inactive, which stops and unhooks the timer, resets the
 * counters and raises the finished event. Subclasses react by overriding OnStopRunEvent and
 * ClearVariables, and end the cycle by calling Deactivate.
 */
using BrasaZa.Inventory.Wpf.RunScenarios.Interfaces;
using Newtonsoft.Json;
using Stateless;
using System;
using System.Timers;

namespace BrasaZa.Inventory.Wpf.RunScenarios
{
    public abstract class AbstractTriggeredRunScenario : AbstractRunScenario
    {
        /// <summary>
        /// Excluded from JSON serialization, and settable so another IRunScenarioTimer can be
        /// supplied.
        /// </summary>
        [JsonIgnore]
        public IRunScenarioTimer Timer { get; set; } = new RunScenarioTimer(TimeSpan.FromSeconds(1));
        private readonly IRunScenarioSoundPlayer _runScenarioSoundPlayer;

        /// <summary>
        /// Counts timer ticks since activation and is reset to 0 on entry to StartDelayed and to
        /// Inactive.
        /// </summary>
        internal int ElapsedSeconds;
        private readonly StateMachine<State, Trigger> _machine;

        protected enum State
        {
            Inactive,
            StartDelayed,
            Run,
            Stopped
        }

        protected enum Trigger
        {
            StartRun,
            StopRun,
            Deactivate,
            Activate
        }

        /// <summary>
        /// Incremented on each entry to Run, so it is 1 during the first run; all stop and restart
        /// times are computed from it.
        /// </summary>
        protected int CurrentRunNumber;

        public bool PlayBeep { get; set; }

        protected AbstractTriggeredRunScenario() : this(new RunScenarioSoundPlayer())
        {
        }

        protected AbstractTriggeredRunScenario(IRunScenarioSoundPlayer runScenarioSoundPlayer)
        {
            _runScenarioSoundPlayer = runScenarioSoundPlayer;
            _machine = new StateMachine<State, Trigger>(State.Inactive);

            _machine.Configure(State.Inactive)
                .OnEntry(() =>
                {
                    Timer.Stop();
                    // Unhooking here keeps the handler from being attached twice when the scenario
                    // is activated again.
                    Timer.Elapsed -= TimerOnElapsed;
                    InternalClearVariables();
                    OnFinishedEvent();
                })
                .Permit(Trigger.Activate, State.StartDelayed)
                .Ignore(Trigger.Deactivate);

            _machine.Configure(State.StartDelayed)
                .OnEntry(() =>
                {
                    InternalClearVariables();
                    Timer.Elapsed += TimerOnElapsed;
                    Timer.Start();

                    // With no delay the tick check ElapsedSeconds == StartDelaySeconds can never
                    // match, because ticks start at 1, so the run starts immediately.
                    if (StartDelaySeconds == 0)
                    {
                        _machine.Fire(Trigger.StartRun);
                    }
                })
                .Permit(Trigger.StartRun, State.Run)
                .Permit(Trigger.Deactivate, State.Inactive);

            _machine.Configure(State.Run)
                .OnEntry(() =>
                {
                    CurrentRunNumber++;
                    OnStartRunEvent();
                    if (PlayBeep)
                        _runScenarioSoundPlayer.Beep();
                })
                .Permit(Trigger.StopRun, State.Stopped)
                .Permit(Trigger.Deactivate, State.Inactive);

            _machine.Configure(State.Stopped)
                .OnEntry(OnStopRunEvent)
                .Permit(Trigger.StartRun, State.Run)
                .Permit(Trigger.Deactivate, State.Inactive);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so state changes and run
        /// events fire off the UI thread.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            ElapsedSeconds++;

            if (ElapsedSeconds == StartDelaySeconds)
            {
                _machine.Fire(Trigger.StartRun);
                return;
            }

            // Example with delay 2, on 5 and off 3: run 1 starts at 2 and stops at 2+5=7. Run 2
            // starts at 2+8×1=10 and stops at 2+5×2+3×1=15, and run 3 starts at 18.
            if (_machine.IsInState(State.Run) && ElapsedSeconds == (StartDelaySeconds + OnTimeDurationSeconds * CurrentRunNumber + OffTimeDurationSeconds * (CurrentRunNumber - 1)))
            {
                _machine.Fire(Trigger.StopRun);
            }

            if (_machine.IsInState(State.Stopped) && ElapsedSeconds == (StartDelaySeconds + (OnTimeDurationSeconds + OffTimeDurationSeconds) * CurrentRunNumber))
            {
                _machine.Fire(Trigger.StartRun);
            }
        }

        public uint StartDelaySeconds { get; set; }
        public uint OnTimeDurationSeconds { get; set; }
        public uint OffTimeDurationSeconds { get; set; }

        public override void StartScenario()
        {
            _machine.Fire(Trigger.Activate);
        }

        public override void StopScenario()
        {
            _machine.Fire(Trigger.Deactivate);
        }

        /// <summary>
        /// Lets subclasses end the whole scenario from their run event overrides.
        /// </summary>
        protected void Deactivate()
        {
            _machine.Fire(Trigger.Deactivate);
        }

        /// <summary>
        /// Hook for subclass state, called after the elapsed-seconds and run counters have been
        /// reset.
        /// </summary>
        protected virtual void ClearVariables()
        {
        }

        private void InternalClearVariables()
        {
            ElapsedSeconds = 0;
            CurrentRunNumber = 0;
            ClearVariables();
        }
    }
}
