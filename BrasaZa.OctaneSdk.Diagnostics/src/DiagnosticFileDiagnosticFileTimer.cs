/*
 * Wraps a System.Timers.Timer and re-raises its ticks through its own Elapsed event, with Interval
 * passed straight through in milliseconds. Start subscribes the forwarding handler before starting
 * the inner timer, and Stop stops the timer and then unsubscribes that handler.
 */
using System.Timers;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using Timer = System.Timers.Timer;

namespace BrasaZa.OctaneSdk.Diagnostics
{
  public class DiagnosticFileDiagnosticFileTimer : IDiagnosticFileTimer
    {
      #region Private Fields

      private readonly Timer _timer;

      #endregion

      #region Constructors and Destructor

      public DiagnosticFileDiagnosticFileTimer()
      {
        _timer = new Timer();
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Re-raises the tick with this wrapper as sender rather than the inner Timer.
      /// </summary>
      private void TimerOnElapsed(object sender, ElapsedEventArgs e)
      {
        OnElapsed(e);
      }

      #endregion

      #region Interface Properties

      public double Interval
      {
        get => _timer.Interval;
        set => _timer.Interval = value;
      }

      #endregion

      #region Interface Events  

      public event ElapsedEventHandler Elapsed;

      #endregion

      #region Interface Methods

      #region Invokers

      protected virtual void OnElapsed(ElapsedEventArgs e)
      {
        Elapsed?.Invoke(this, e);
      }
      #endregion

      public void Start()
      {
        // Each Start adds one subscription, which the matching Stop removes.
        _timer.Elapsed += TimerOnElapsed;
        _timer.Start();
      }

      public void Stop()
      {
        _timer.Stop();

        // Supposedly, the timer is auto garbage collected once it's done but I need the object to get auto disposed.
        _timer.Elapsed -= TimerOnElapsed;
      }

      #endregion
    }
}
