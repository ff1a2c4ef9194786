/*
 * Builds HTML and JavaScript fragments for back-office pages: the back-office URL variable, script
 * and stylesheet tags, a document-ready wrapper and delegated event bindings. String values placed
 * inside script pass through UI.GetJavaEscapeValue, but the js arguments are inserted verbatim.
 */
using Lanravia.Enum;
using System.Linq;
using System.Net;
using System.Text;

namespace Lanravia
{
    /// <summary>
    /// 后台页面脚本
    /// </summary>
    public static class ScriptHelper
    {
        /// <summary>
        /// 页面属于后台：记下后台地址（/{webId}/），脚本据此拼接页面与接口地址
        /// </summary>
        public static string GetInIframeScript(string sysUrl)
        {
            return "<script>var lrSysUrl = " + UI.GetJavaEscapeValue(sysUrl) + ";</script>";
        }

        /// <summary>
        /// 引用脚本与样式
        /// </summary>
        public static string GetScriptPath(MyDictionary<string, ScriptType> list)
        {
            var sb = new StringBuilder();
            // A null list yields an empty string. Each key is a path: Css entries become link tags
            // and every other type becomes a script tag.
            foreach (var s in list ?? new MyDictionary<string, ScriptType>())
                sb.Append(s.Value == ScriptType.Css
                    ? "<link rel=\"stylesheet\" href=\"" + WebUtility.HtmlEncode(s.Key) + "\" />"
                    : "<script src=\"" + WebUtility.HtmlEncode(s.Key) + "\"></script>");
            return sb.ToString();
        }

        /// <summary>
        /// 页面加载后执行的脚本
        /// </summary>
        public static string GetJqueryScript(string js) => "<script>$(function(){" + js + "});</script>";

        /// <summary>
        /// 绑定事件；runNow 为 true 时立即触发一次
        /// </summary>
        public static string GetBindScript(string selector, string eventName, string js, bool runNow = false)
        {
            var s = UI.GetJavaEscapeValue(selector);
            // Binding on document delegates the handler, so elements matching the selector that
            // are added later still respond. With runNow, the same escaped selector and event are
            // triggered once right after binding.
            return "$(document).on(" + UI.GetJavaEscapeValue(eventName) + "," + s + ",function(){" + js + "});" + (runNow ? "$(" + s + ").trigger(" + UI.GetJavaEscapeValue(eventName) + ");" : "");
        }
    }
}
