/*
 * Formats a DateTime and appends the China standard time base offset.
 */
using System;

namespace Lanravia.Extend
{
    /// <summary>
    /// 时间显示扩展
    /// </summary>
    public static class TimeExtensions
    {
        /// <summary>
        /// 带时区的时间文本，如 2026-01-01 08:00:00 (UTC+08:00)
        /// </summary>
        public static string Lanravia_FormatTimeWithTimeZone(this DateTime time)
        {
            var offset = TimeHelper.ChinaStandardTime.BaseUtcOffset;
            // The hh\:mm format drops the sign, so the sign is added by hand: +8 hours gives "
            // (UTC+08:00)". The time itself is not converted.
            return TimeHelper.FormatTime(time) + string.Format(" (UTC{0}{1:hh\\:mm})", offset < TimeSpan.Zero ? "-" : "+", offset);
        }
    }
}
