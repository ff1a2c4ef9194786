/*
 * Resolves China Standard Time once, when the class initializes, and Now converts the current UTC
 * time into that zone. FormatTime renders a DateTime with a fixed 24-hour pattern.
 */
using System;

namespace Lanravia
{
    /// <summary>
    /// 时间帮助：系统时间按中国标准时间 (UTC+8)
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// 中国标准时间
        /// </summary>
        public static readonly TimeZoneInfo ChinaStandardTime = FindChinaTimeZone();

        static TimeZoneInfo FindChinaTimeZone()
        {
            // The IANA id is tried first, then the Windows id, because the host's time zone data
            // decides which one exists. If both lookups fail, a fixed UTC+8 zone without daylight
            // rules is built.
            foreach (var id in new[] { "Asia/Shanghai", "China Standard Time" })
            {
                try { return TimeZoneInfo.FindSystemTimeZoneById(id); }
                catch (TimeZoneNotFoundException) { }
                catch (InvalidTimeZoneException) { }
            }
            return TimeZoneInfo.CreateCustomTimeZone("China Standard Time", TimeSpan.FromHours(8), "(UTC+08:00) China Standard Time", "China Standard Time");
        }

        /// <summary>
        /// 当前时间
        /// </summary>
        public static DateTime Now => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, ChinaStandardTime);

        /// <summary>
        /// 格式化时间
        /// </summary>
        public static string FormatTime(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
