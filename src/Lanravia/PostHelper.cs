/*
 * Reads posted form values of the current request and converts each to the wanted type. A missing
 * key or a value that won't parse gives the caller's default. GetHelper does the same for the
 * query string. With no current HttpContext, each getter sees an empty collection and returns its
 * default.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 读取当前请求提交的表单值
    /// </summary>
    public static class PostHelper
    {
        /// <summary>
        /// Unvalidated skips ASP.NET request validation. The property is evaluated again on every
        /// read, so it always sees the request that is current at that moment.
        /// </summary>
        static NameValueCollection Form => System.Web.HttpContext.Current?.Request.Unvalidated.Form ?? new NameValueCollection();

        public static string Get(string key, string defaultValue) => Form[key] ?? defaultValue;

        public static int GetInt(string key, int defaultValue) => int.TryParse(Form[key], out var v) ? v : defaultValue;

        public static long GetLong(string key) => GetLong(key, 0);

        public static long GetLong(string key, long defaultValue) => long.TryParse(Form[key], out var v) ? v : defaultValue;

        /// <summary>
        /// 按分隔符读出的 ID 列表
        /// </summary>
        public static List<long> GetLongList(string key, char separator)
        {
            // Parts that fail to parse or are not positive are dropped. For example, "3, x,0,5"
            // with ',' gives [3,5]. A missing key becomes "", splits to [""] and yields an empty
            // list.
            return (Form[key] ?? "").Split(separator).Select(s => long.TryParse(s.Trim(), out var v) ? v : 0).Where(v => v > 0).ToList();
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            var s = Form[key];
            if (s == null) return defaultValue;
            // Checkbox-style "on" and "off" are matched ignoring case. Other text goes to
            // bool.TryParse below.
            if (s == "1" || s.Equals("on", StringComparison.OrdinalIgnoreCase)) return true;
            if (s == "0" || s.Equals("off", StringComparison.OrdinalIgnoreCase)) return false;
            return bool.TryParse(s, out var v) ? v : defaultValue;
        }

        public static T GetEnum<T>(string key, T defaultValue) where T : struct
        {
            // Case is ignored, and numeric strings also parse.
            return System.Enum.TryParse<T>(Form[key], true, out var v) ? v : defaultValue;
        }
    }

    /// <summary>
    /// 读取当前请求地址中的查询值
    /// </summary>
    public static class GetHelper
    {
        public static long GetLong(string key, long defaultValue)
        {
            // With no HttpContext, TryParse gets null, fails and returns the default.
            return long.TryParse(System.Web.HttpContext.Current?.Request.QueryString[key], out var v) ? v : defaultValue;
        }
    }
}
