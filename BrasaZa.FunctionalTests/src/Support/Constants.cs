/*
 * Holds the ten-second timeout that window lookups retry for by default.
 */
using System;

namespace BrasaZa.FunctionalTests.Support
{
    public static class Constants
    {
        public static readonly TimeSpan RetryDefaultTimeSpan = TimeSpan.FromSeconds(10);
    }
}
