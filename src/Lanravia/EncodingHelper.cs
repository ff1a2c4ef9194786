using System.Net;

namespace Lanravia
{
    /// <summary>
    /// 编码帮助
    /// </summary>
    public static class EncodingHelper
    {
        /// <summary>
        /// HTML 编码（null 返回空字符串）
        /// </summary>
        public static string HtmlEncode(string str)
        {
            return string.IsNullOrEmpty(str) ? string.Empty : WebUtility.HtmlEncode(str);
        }

        /// <summary>
        /// URL 编码（null 返回空字符串）
        /// </summary>
        public static string UrlEncode(string str)
        {
            return string.IsNullOrEmpty(str) ? string.Empty : WebUtility.UrlEncode(str);
        }
    }
}
