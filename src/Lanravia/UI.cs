/*
 * Static helpers for back-office forms and front-end markup. UI copies posted form values, or
 * another object's properties, into a model by field name, escapes strings for JavaScript and
 * lists enum names for dropdowns. SystemUIHelper forwards grid and form rendering to
 * UIContextBase, LinkHelper builds HTML-encoded img and a tags, and CommonMvc forms site URLs. The
 * copy helpers are driven by FormValidatorItem lists, so only fields declared there are read or
 * written.
 */
using Lanravia.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 表单取值与控件列表
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// 按字段名与类型从当前请求提交的表单取值填入模型（未提交的字段不变）
        /// </summary>
        public static void GetPostValue(object model, IEnumerable<FormValidatorItem> items)
        {
            // Unvalidated.Form reads posted values without ASP.NET request validation, so values
            // containing markup are read rather than rejected. With no current HTTP context or a
            // null model, nothing changes.
            var form = System.Web.HttpContext.Current?.Request.Unvalidated.Form;
            if (form == null || model == null) return;
            foreach (var item in items)
            {
                var value = form[item.name];
                // A field is written only when it was posted and the model has a writable property
                // with exactly that name. The raw string is then handed to model.Set for that
                // property.
                if (value != null && model.GetType().GetProperty(item.name)?.CanWrite == true)
                    model.Set(item.name, value);
            }
        }

        /// <summary>
        /// 把 source 中表单字段的值复制到 target（禁用的字段默认不复制）
        /// </summary>
        public static void SetChangeValue(object target, object source, IEnumerable<FormValidatorItem> items, IList<string> exclude = null, bool includeDisabled = false)
        {
            foreach (var item in items)
            {
                // A field is skipped when it is disabled (unless includeDisabled is set) or when
                // it is listed in exclude.
                if ((item.disable && !includeDisabled) || (exclude != null && exclude.Contains(item.name))) continue;
                var from = source.GetType().GetProperty(item.name);
                var to = target.GetType().GetProperty(item.name);
                // A property missing on either object, or read-only on the target, is passed over
                // silently. The value is assigned without conversion, so both property types must
                // be compatible or SetValue throws.
                if (from != null && to != null && to.CanWrite) to.SetValue(target, from.GetValue(source));
            }
        }

        /// <summary>
        /// 字符串转为 js 单引号字符串字面量
        /// </summary>
        public static string GetJavaEscapeValue(string value)
        {
            // Backslashes are doubled first, so the escapes added afterwards are not doubled
            // again. Splitting "</" keeps a value like "</script>" from closing the surrounding
            // script block. For example, it's becomes 'it\'s', and null becomes ''.
            return "'" + (value ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/") + "'";
        }

        static Dictionary<string, string> EnumList<T>() where T : struct
        {
            // Each enum name is both key and display text. Distinct collapses members that share a
            // numeric value, which would otherwise give duplicate keys and make ToDictionary
            // throw.
            return System.Enum.GetValues(typeof(T)).Cast<T>().Distinct().ToDictionary(v => v.ToString(), v => v.ToString());
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        public static Dictionary<string, string> GetDoNetControlList() => EnumList<DoNetControl>();

        /// <summary>
        /// 限制类型
        /// </summary>
        public static Dictionary<string, string> GetFormValidTypeList() => EnumList<FormValidType>();

        /// <summary>
        /// 正则验证类型
        /// </summary>
        public static Dictionary<string, string> GetValidTypeList() => EnumList<RegexEnum>();
    }

    /// <summary>
    /// 列表输出帮助
    /// </summary>
    public static class SystemUIHelper
    {
        public static object ToResultJson<T>(UIContextBase.FlexiGrid grid, int page, long total, IList<T> list) => grid.ToResultJson(page, total, list);

        /// <summary>
        /// 后台页面需要的脚本：jQuery 与后台脚本
        /// </summary>
        public static MyDictionary<string, ScriptType> GetRequiredScriptList(bool all = true)
        {
            return new MyDictionary<string, ScriptType>
            {
                { "/node_modules/jquery/dist/jquery.min.js", ScriptType.Js },
                { "/scripts/lanravia.js", ScriptType.Js },
            };
        }

        public static KeyValuePair<MyDictionary<string, ScriptType>, string> ToHtml(UIContextBase.FlexiGrid grid) => grid.ToHtml();

        public static KeyValuePair<MyDictionary<string, ScriptType>, string> ToSetHtml(UIContextBase.FormValidator form, object model) => form.ToSetHtml(model);
    }

    /// <summary>
    /// 链接与图片 HTML
    /// </summary>
    public static class LinkHelper
    {
        public static string GetImage(string cssClass, string src, string bigSrc, int width, int height, string title = "")
        {
            // A blank src returns an empty string, so no image tag is emitted. Every text
            // attribute is HTML-encoded, and width and height are written as numbers.
            if (string.IsNullOrWhiteSpace(src)) return "";
            return string.Format("<img class=\"{0}\" src=\"{1}\" data-big=\"{2}\" width=\"{3}\" height=\"{4}\" alt=\"{5}\" />",
                EncodingHelper.HtmlEncode(cssClass), EncodingHelper.HtmlEncode(src), EncodingHelper.HtmlEncode(bigSrc), width, height, EncodingHelper.HtmlEncode(title));
        }

        /// <summary>
        /// 链接地址，空地址为不跳转的 js 地址
        /// </summary>
        public static string GetLinkUrl(string url) => string.IsNullOrWhiteSpace(url) ? "javascript:void(0);" : url;

        public static string GetLink(string text, string url, string target, string cssClass, string title, string style)
        {
            return string.Format("<a href=\"{0}\" target=\"{1}\" class=\"{2}\" title=\"{3}\" style=\"{4}\">{5}</a>",
                EncodingHelper.HtmlEncode(url), EncodingHelper.HtmlEncode(target), EncodingHelper.HtmlEncode(cssClass), EncodingHelper.HtmlEncode(title), EncodingHelper.HtmlEncode(style), EncodingHelper.HtmlEncode(text));
        }
    }

    /// <summary>
    /// 前台地址
    /// </summary>
    public static class CommonMvc
    {
        /// <summary>
        /// 站点内地址（站点根下的相对地址）
        /// </summary>
        public static string GetWebUrl(Models.WebInfo web, string lang, string url)
        {
            url = url ?? "";
            // Absolute http or https addresses come back unchanged. Anything else is made
            // root-relative with exactly one leading slash, e.g. "news/1" and "//news/1" both
            // become "/news/1".
            if (url.StartsWith("http://") || url.StartsWith("https://")) return url;
            return "/" + url.TrimStart('/');
        }

        /// <summary>
        /// 找不到页面
        /// </summary>
        public static System.Web.Mvc.ActionResult RedirectToNotFoundResult() => new System.Web.Mvc.HttpNotFoundResult();

        /// <summary>
        /// 详情地址：替换模板中的 {channelId} 与 {articleId}
        /// </summary>
        public static string GetChildUrl(string childUrl, long channelId, long id)
        {
            // For example, "/article/{channelId}/{articleId}" with 3 and 42 becomes
            // "/article/3/42". A null template gives an empty string.
            return (childUrl ?? "").Replace("{channelId}", channelId.ToString()).Replace("{articleId}", id.ToString());
        }
    }
}
