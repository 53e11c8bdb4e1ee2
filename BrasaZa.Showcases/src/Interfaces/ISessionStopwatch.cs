using System;

namespace BrasaZa.Showcases.Interfaces
{
    /// <summary>
    /// The stop watch contains start, stop and reset methods.
    /// Subscribe to the TimeElapsed event to get the elapsed time.
    /// </summary>
    public interface ISessionStopwatch 
    {
        /// <summary>
        /// Start Stopwatch.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop Stopwatch
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets the elapsed time.
        /// </summary>
        TimeSpan ElapsedTime { get; }

        /// <summary>
        /// TimeElapsed event is raised when time has elapsed.
        /// </summary>
        event EventHandler<TimeElapsedEventArgs> TimeElapsed;

        /// <summary>
        /// Reset the Stopwatch 
        /// </summary>
        void Reset();
    }
}
