/*
 * Converts a reader timestamp held in Unix-epoch microseconds to a DateTimeOffset, truncated to
 * whole milliseconds.
 */
using System;
using Impinj.OctaneSdk;

namespace BrasaZa.OctaneSdk {
    public static class OctaneSdkExtensions
    {
        public static DateTimeOffset ToDateTimeOffset(this ImpinjTimestamp timestamp)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds((long)timestamp.Utc / 1000L);
        }
    }
}
