namespace BrasaZa.Infrastructure
{
    using System;
    using System.Threading.Tasks;

    public static class BrasaZaTaskExtensions
    {
        /// <summary>
        /// Completes as the task does, or throws TimeoutException once the timeout has passed
        /// first; the task itself runs on.
        /// </summary>
        public static Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout) => task.WaitAsync(timeout);
    }
}
