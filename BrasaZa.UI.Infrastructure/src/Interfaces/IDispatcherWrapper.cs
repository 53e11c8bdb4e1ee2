namespace BrasaZa.UI.Infrastructure.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Runs work on the user interface thread.
    /// </summary>
    public interface IDispatcherWrapper
    {
        /// <summary>
        /// Queues the action; the task completes when it has run.
        /// </summary>
        Task BeginInvoke(Action action);

        Task BeginInvoke(Action action, DispatcherPriority priority);

        /// <summary>
        /// Runs the action and returns when it has run.
        /// </summary>
        void Invoke(Action action);
    }
}
