/*
 * Reads and writes cookies on the current System.Web request and response. Set URL-encodes the
 * value by default and Get decodes it by default, so both sides must use the same choice. Set and
 * Remove also update the request's own cookie collection, so a later Get in the same request sees
 * the change. Without an HttpContext, Set and Remove do nothing and Get returns null.
 */
using System;
using System.Net;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 读写当前请求/响应的 Cookie（值默认经 URL 编码）
    /// </summary>
    public static class CookieHelper
    {
        /// <summary>
        /// 写入 Cookie，同时更新本次请求中的值
        /// </summary>
        public static void Set(string name, string value, DateTime expires, bool httpOnly = false, bool isEncode = true)
        {
            var context = System.Web.HttpContext.Current;
            if (context == null) return;
            var cookie = new HttpCookie(name, isEncode ? WebUtility.UrlEncode(value ?? "") : value ?? "") { Expires = expires, HttpOnly = httpOnly, Path = "/" };
            context.Response.Cookies.Set(cookie);
            // The request copy holds the already encoded value, so a decoding Get in this request
            // returns what was passed in; for example "a b" is stored as "a+b" and read back as "a
            // b".
            context.Request.Cookies.Set(new HttpCookie(name, cookie.Value));
        }

        public static string Get(string name) => Get(name, true);

        public static string Get(string name, bool isDecode)
        {
            var cookie = System.Web.HttpContext.Current?.Request.Cookies[name];
            return cookie == null ? null : isDecode ? WebUtility.UrlDecode(cookie.Value ?? "") : cookie.Value;
        }

        /// <summary>
        /// 删除 Cookie（设为过期）
        /// </summary>
        public static void Remove(string name)
        {
            var context = System.Web.HttpContext.Current;
            if (context == null) return;
            context.Response.Cookies.Set(new HttpCookie(name, "") { Expires = DateTime.Now.AddDays(-1), Path = "/" });
            // Dropping the request copy makes a later Get in this request return null rather than
            // the old value.
            context.Request.Cookies.Remove(name);
        }
    }
}
