using System;

namespace BrasaZa.Showcases.Interfaces
{
    /// <summary>
    /// TimeElapsed event args which are passed on to the event handler.
    /// Currently containing only the ElapsedTime.
    /// </summary>
    public class TimeElapsedEventArgs
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="elapsedTime">Elapsed Time</param>
        public TimeElapsedEventArgs(TimeSpan elapsedTime)
        {
            // The elapsed time is fixed at construction, because the property has only a getter,
            // so handlers cannot alter what other handlers see.
            ElapsedTime = elapsedTime;
        }

        /// <summary>
        /// Elapsed Time of the currently running showcase.
        /// </summary>
        public TimeSpan ElapsedTime { get; }
    }
}
