/*
 * Defines the front-end page model that site views share. It is built with the site and the ID of
 * the site whose data is used, and it reads the logged-in member once at construction. Controllers
 * then set the channel, the paging state, the SEO meta data and, in the generic form, the content.
 * SetLogin lets an action redirect to the login page when a channel needs a member, and
 * GetCurrentWebInfo finds the site from the route when no ID is given.
 */
using Lanravia.BLL;
using Lanravia.Models;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Lanravia
{
    /// <summary>
    /// 前台页面控制器基类与页面模型
    /// </summary>
    public abstract class WebController : Controller
    {
        /// <summary>
        /// 前台页面模型：站点、栏目、分页、登录会员与页面信息
        /// </summary>
        public class WebModel
        {
            public WebModel(WebInfo webInfo, long realWebId)
            {
                WebInfo = webInfo; RealWebId = realWebId;
                // The member is read once at construction and userId cannot change afterwards;
                // with no member it is 0.
                userId = PageMemberUserValidateAttribute.CurrentMember()?.ID ?? 0;
            }

            public WebInfo WebInfo { get; }
            public long RealWebId { get; }
            public bool isDetail { get; set; }
            /// <summary>
            /// Page numbers start at 1.
            /// </summary>
            public int pageIndex { get; set; } = 1;
            public string keyText { get; set; }
            public string Title { get; set; }
            public Channel channel { get; private set; }
            public IHtmlString ScriptCss { get; set; } = new HtmlString("");
            /// <summary>
            /// 已登录会员的 ID（0 为访客）
            /// </summary>
            public long userId { get; }
            public long articleId { get; set; }
            public string MetaTitle { get; private set; }
            public string MetaKeywords { get; private set; }
            public string MetaDescription { get; private set; }

            /// <summary>
            /// 站点：realWebId 为 0 时为当前请求的站点
            /// </summary>
            public static WebInfo GetCurrentWebInfo(long realWebId)
            {
                if (realWebId <= 0)
                    long.TryParse(System.Web.HttpContext.Current?.Request.RequestContext.RouteData.Values["webId"] + "", out realWebId);
                return WebInfoManager.GetModelbyCacheId(realWebId);
            }

            public void SetChannel(Channel channel) { this.channel = channel; }

            /// <summary>
            /// 栏目要求登录而会员未登录时，返回跳转到登录页
            /// </summary>
            public KeyValuePair<bool, ActionResult> SetLogin(bool isLogin)
            {
                // The returned pair is (true, redirect) when the page needs a login and none is
                // present, so the caller returns the Value. The login URL gets returnUrl set to
                // the current raw URL; for example, isLogin true and userId 0 causes a redirect.
                if (isLogin && userId <= 0)
                    return new KeyValuePair<bool, ActionResult>(true, new RedirectResult(IPUrlHelper.SetRequest(UserConfigHelper.LoginUrl, "returnUrl", System.Web.HttpContext.Current?.Request.RawUrl ?? "")));
                return new KeyValuePair<bool, ActionResult>(false, null);
            }

            public void SetMeta(string title, string seoTitle, string seoKeywords, string seoDescription)
            {
                // The SEO title replaces the page title only when it is not blank, and null
                // keywords or descriptions become "".
                MetaTitle = string.IsNullOrWhiteSpace(seoTitle) ? title : seoTitle;
                MetaKeywords = seoKeywords ?? "";
                MetaDescription = seoDescription ?? "";
            }

            /// <summary>
            /// 前台模板的位置
            /// </summary>
            public string GetCshtmlPath(string name) => "~/Views/Shop/" + name;

            /// <summary>
            /// 站点内地址
            /// </summary>
            public string GetWebUrl(string url) => CommonMvc.GetWebUrl(WebInfo, "", url);
        }

        /// <summary>
        /// 带内容的前台页面模型
        /// </summary>
        public class WebModel<T> : WebModel
        {
            /// <summary>
            /// Adds only a typed Content to the base model; all other state comes from WebModel.
            /// </summary>
            public WebModel(WebInfo webInfo, long realWebId) : base(webInfo, realWebId) { }
            public T Content { get; set; }
        }
    }
}
