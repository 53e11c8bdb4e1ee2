namespace BrasaZa.Inventory.Wpf.RunScenarios.Interfaces
{
    using System.Timers;

    /// <summary>
    /// Interface defining a run scenario timer.  
    /// </summary>
    public interface IRunScenarioTimer
    {
        /// <summary>
        /// Event that is raised when the timer expires
        /// </summary>
        event ElapsedEventHandler Elapsed;

        /// <summary>
        /// Gets or sets the timer interval
        /// </summary>
        double Interval { get; set; }

        /// <summary>
        /// Starts the timer 
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the timer
        /// </summary>
        void Stop();
    }
}
