using System.Timers;

namespace BrasaZa.OctaneSdk.Diagnostics.Interfaces
{
  public interface IDiagnosticFileTimer
  {
    /// <summary>
    /// Interval is in milliseconds, as on the System.Timers.Timer that the implementation forwards
    /// it to.
    /// </summary>
    double Interval { get; set; }

    /// <summary>
    /// Starts the underlying timer to begin interval elapsed events.
    /// </summary>
    void Start();

    /// <summary>
    /// Stops the underlying timer.
    /// </summary>
    void Stop();

    /// <summary>
    /// Event that notifies the subscriber that the underlying timer has reached its interval.
    /// </summary>
    event ElapsedEventHandler Elapsed;
  }
}
