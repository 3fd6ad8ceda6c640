/*
 * Time helpers: the current Unix time in milliseconds from the UTC clock, and a seconds count
 * shown as hours, minutes and seconds.
 */
using System;

namespace BT.GameShared
{
    public static class TimeUtility
    {
        public static long EpochMilliSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// 3725 gives "01:02:05".
        /// </summary>
        public static string SecondsToHoursMinutesSeconds(long seconds)
        {
            // Hours are not wrapped at 24: 90000 gives "25:00:00".
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
    }
}
