/*
 * Gives a per-request Items bag and falls back to a per-thread Hashtable outside an ASP.NET
 * request.
 */
using System;
using System.Collections;

namespace Lanravia
{
    /// <summary>
    /// 当前请求的上下文（请求内共享的 Items）；不在请求中时为当前线程的 Items
    /// </summary>
    public class HttpContext
    {
        [ThreadStatic]
        static Hashtable threadItems;

        HttpContext(IDictionary items) { Items = items; }

        /// <summary>
        /// Each access creates a new wrapper, but Items is the same request or thread dictionary,
        /// and the thread one is created on first use.
        /// </summary>
        public static HttpContext Current => new HttpContext(System.Web.HttpContext.Current?.Items ?? (threadItems ?? (threadItems = new Hashtable())));

        /// <summary>
        /// 请求内的数据
        /// </summary>
        public IDictionary Items { get; }
    }
}
