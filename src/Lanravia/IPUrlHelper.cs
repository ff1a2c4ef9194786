/*
 * Reads the client address of the current web request, and sets one query parameter in a URL.
 * SetRequest cuts off the fragment and then the query. It rebuilds the query so the key appears
 * once, then puts both back.
 */
using System.Net;
using System;
using System.Collections.Generic;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// IP 与地址帮助
    /// </summary>
    public static class IPUrlHelper
    {
        /// <summary>
        /// 当前请求的客户端地址，不在请求中时为 127.0.0.1
        /// </summary>
        public static string GetIP()
        {
            string ip = null;
            try
            {
                ip = System.Web.HttpContext.Current?.Request?.UserHostAddress;
            }
            catch (HttpException)
            {
                //应用启动等没有请求的时候
            }
            return string.IsNullOrWhiteSpace(ip) ? "127.0.0.1" : ip.Trim();
        }

        /// <summary>
        /// 在地址上加入或替换一个查询参数
        /// </summary>
        public static string SetRequest(string url, string key, string value)
        {
            url = url ?? string.Empty;
            if (string.IsNullOrEmpty(key)) return url;

            // The fragment is cut first so that a '?' inside it is not taken as the start of the
            // query.
            string fragment = string.Empty;
            int hash = url.IndexOf('#');
            if (hash >= 0)
            {
                fragment = url.Substring(hash);
                url = url.Substring(0, hash);
            }
            string query = string.Empty;
            int mark = url.IndexOf('?');
            if (mark >= 0)
            {
                query = url.Substring(mark + 1);
                url = url.Substring(0, mark);
            }

            string pair = WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(value ?? string.Empty);
            var parts = new List<string>();
            bool replaced = false;
            // Names are compared after decoding and without regard to case. The first match is
            // replaced where it stands, later duplicates are dropped, and other pairs stay as
            // written. Example: "a=1&A=2&b=3" with key a and value 9 gives "a=9&b=3".
            foreach (var p in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = p.IndexOf('=');
                string name = WebUtility.UrlDecode(eq >= 0 ? p.Substring(0, eq) : p);
                if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                {
                    if (!replaced) parts.Add(pair);
                    replaced = true;
                }
                else parts.Add(p);
            }
            // With no match, the pair goes at the end. A URL with no query becomes url?key=value,
            // with the key and value URL-encoded.
            if (!replaced) parts.Add(pair);
            return url + "?" + string.Join("&", parts) + fragment;
        }
    }
}
