/*
 * Holds the page models for admin views. PublicModel carries the site, the title, the keywords,
 * the description and injected scripts and styles. ListModel and AddModel each add one HTML
 * fragment, for list content or for form items. The two controller bases declare no members of
 * their own.
 */
using Lanravia.Models;
using System.Web;
using System.Web.Mvc;

namespace Lanravia
{
    /// <summary>
    /// 后台页面控制器基类与页面模型
    /// </summary>
    public abstract class ManagerDefaultController : Controller
    {
        /// <summary>
        /// 后台页面的公共模型
        /// </summary>
        public class PublicModel
        {
            /// <summary>
            /// Delegates to the full constructor with an empty title, key and description.
            /// </summary>
            public PublicModel(WebInfo webInfo) : this(webInfo, "") { }

            public PublicModel(WebInfo webInfo, string title, string key = "", string des = "")
            {
                WebInfo = webInfo; Title = title; Key = key; Description = des;
            }

            /// <summary>
            /// Read-only after construction; GetSysUrl builds "/{ID}/{path}" from it. For example,
            /// ID 12 and "Product/List" give "/12/Product/List", and a null site gives
            /// "//Product/List".
            /// </summary>
            public WebInfo WebInfo { get; }
            public string Title { get; }
            public string Key { get; }
            public string Description { get; }
            /// <summary>
            /// 页面引用的脚本、样式与脚本代码
            /// </summary>
            public IHtmlString ScriptCss { get; set; } = new HtmlString("");

            /// <summary>
            /// 当前站点后台的地址：/{webId}/{path}
            /// </summary>
            public string GetSysUrl(string path = "") => "/" + WebInfo?.ID + "/" + path;
        }

        /// <summary>
        /// 列表页
        /// </summary>
        public class ListModel : PublicModel
        {
            /// <summary>
            /// The description is not passed on, so it stays an empty string.
            /// </summary>
            public ListModel(WebInfo webInfo, string title, string key = "") : base(webInfo, title, key) { }
            /// <summary>
            /// Starts as an empty HtmlString, so a view can render it before a controller has set
            /// it.
            /// </summary>
            public IHtmlString Content { get; set; } = new HtmlString("");
        }

        /// <summary>
        /// 添加、编辑、查看页
        /// </summary>
        public class AddModel : PublicModel
        {
            public AddModel(WebInfo webInfo, string title, string key = "") : base(webInfo, title, key) { }
            /// <summary>
            /// Starts empty, like Content, so an unset form renders nothing.
            /// </summary>
            public IHtmlString FormItemList { get; set; } = new HtmlString("");
        }
    }

    /// <summary>
    /// 后台接口控制器基类
    /// </summary>
    public abstract class MyApiController : System.Web.Http.ApiController
    {
    }
}
