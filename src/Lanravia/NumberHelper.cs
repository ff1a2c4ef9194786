/*
 * Formats decimals with two places. Also issues rising 15-digit numbers made from the current time
 * plus a random suffix, with a lock guarding the last value issued.
 */
using System;
using System.Globalization;

namespace Lanravia
{
    /// <summary>
    /// 数字帮助
    /// </summary>
    public static class NumberHelper
    {
        static readonly object locker = new object();
        static readonly Random random = new Random();
        static long last;

        /// <summary>
        /// 显示两位小数，如 12.50
        /// </summary>
        public static string ShowDecimal(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 由当前时间加随机数组成的不重复长整数（yyMMddHHmmss + 3位随机数，15位，不超出 JavaScript 的整数精度）
        /// </summary>
        public static long RndDateTimeLongNum()
        {
            lock (locker)
            {
                long value = long.Parse(TimeHelper.Now.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) * 1000 + random.Next(0, 1000);
                // A repeat, or a lower random suffix within the same second, moves past the last
                // value, so numbers strictly rise within this process. Example: if the last value
                // ended in 123 and the new one ends in 045, the result ends in 124.
                if (value <= last) value = last + 1;
                last = value;
                return value;
            }
        }
    }
}
