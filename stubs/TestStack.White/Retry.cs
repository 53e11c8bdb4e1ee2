// Stand-in for TestStack.White's Retry (the UI automation library, which no registry serves): the calls the
// functional tests (BrasaZa.FunctionalTests) make. A call is repeated while it throws (a check: while it gives false) until the time is up.
using System;
using System.Diagnostics;
using System.Threading;

namespace TestStack.White.Utility
{
    public static class Retry
    {
        private static readonly TimeSpan DefaultInterval = TimeSpan.FromMilliseconds(200);

        /// <summary>The call's value once it does not throw; after the time is up its exception is thrown.</summary>
        public static T For<T>(Func<T> getMethod, TimeSpan retryFor, TimeSpan? retryInterval = null)
        {
            var stopwatch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    return getMethod();
                }
                catch (Exception) when (stopwatch.Elapsed < retryFor)
                {
                    Thread.Sleep(retryInterval ?? DefaultInterval);
                }
            }
        }

        /// <summary>True once the check gives true; its last answer when the time is up.</summary>
        public static bool For(Func<bool> getMethod, TimeSpan retryFor, TimeSpan? retryInterval = null)
        {
            var stopwatch = Stopwatch.StartNew();
            while (true)
            {
                var result = For<bool>(getMethod, retryFor - stopwatch.Elapsed, retryInterval);
                if (result || stopwatch.Elapsed >= retryFor) return result;
                Thread.Sleep(retryInterval ?? DefaultInterval);
            }
        }

        public static void For(Action action, TimeSpan retryFor, TimeSpan? retryInterval = null)
        {
            For(() => { action(); return 0; }, retryFor, retryInterval);
        }
    }
}
