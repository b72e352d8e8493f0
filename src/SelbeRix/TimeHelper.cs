using System;

namespace SelbeRix
{
    public static class TimeHelper
    {
        private static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long GetUTCTimestamp()
        {
            return (long)(DateTime.UtcNow - s_Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// Seconds from 1970-01-01 to the time's wall-clock reading, so local times compare with
        /// each other but not with UTC stamps.
        /// </summary>
        public static long ConvertTimeToTimestampAsLocal(DateTime time)
        {
            return (long)(DateTime.SpecifyKind(time, DateTimeKind.Utc) - s_Epoch).TotalSeconds;
        }
    }
}
