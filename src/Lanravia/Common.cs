/*
 * Gives the site root address used to build absolute links.
 */
using System.Configuration;

namespace Lanravia
{
    /// <summary>
    /// 站点公共信息
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 站点根地址（当前请求的协议与主机；不在请求中时取 appSettings 的 RootUrl）
        /// </summary>
        public static string GetRootUrl()
        {
            var request = System.Web.HttpContext.Current?.Request;
            // GetLeftPart(Authority) keeps only the scheme, host and port, with no path and no
            // trailing slash; outside a request, trailing slashes are trimmed from RootUrl and a
            // missing setting gives "".
            if (request != null) return request.Url.GetLeftPart(System.UriPartial.Authority);
            return (ConfigurationManager.AppSettings["RootUrl"] ?? "").TrimEnd('/');
        }
    }
}
