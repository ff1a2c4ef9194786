/*
 * Serves three GET pages for managing one kind of settings record: a list, an edit form and an add
 * form. Each action loads the site for webId from cache and returns 404 when the check on it
 * fails. It then builds a list or add view model and renders markup from UserAddressConfigManager
 * through SystemUIHelper. Script tags are collected in order into ScriptCss, and the action
 * returns one of the shared Manager views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.ComponentModel;
using Lanravia.Models;
using Lanravia.BLL;
using Lanravia.DAL;
namespace Lanravia.Controllers
{
    /// <summary>
    /// 信息参数设置管理
    /// </summary>
    public class UserAddressConfig_ManagerController : ManagerDefaultController
    {
        /// <summary>
        /// 信息参数设置列表
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        [PageAdminValidate("UserAddressConfigList", true)]
        [Description("信息参数设置列表")]
        public ActionResult UserAddressConfigList(long webId)
        {
            WebInfo web = Lanravia.BLL.WebInfoManager.GetModelbyCacheId(webId);
            // A failed check returns 404 before any model or markup is built.
            if (!WebInfoManager.Check404(web))
            {
                return this.HttpNotFound();
            }
            ManagerDefaultController.ListModel model = new ManagerDefaultController.ListModel(web, "信息参数设置列表", "");

            // ToHtml returns a pair: Value is the grid markup, and Key lists the extra scripts the
            // grid needs.
            var html = SystemUIHelper.ToHtml(UserAddressConfigManager.GetGrid(webId));
            model.Content = new MvcHtmlString(html.Value);
            StringBuilder sbScriptJs = new StringBuilder();
            // The in-iframe script is appended first, so it comes before the required scripts in
            // the output.
            sbScriptJs.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // The grid's own script list from html.Key is merged into the standard required list
            // before the script tags are written.
            sbScriptJs.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(html.Key)));
            model.ScriptCss = new MvcHtmlString(sbScriptJs.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }
        /// <summary>
        /// 信息参数设置配置
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        [PageAdminValidate("UserAddressConfigEdit", true)]
        [Description("信息参数设置配置")]
        public ActionResult UserAddressConfigEdit(long webId)
        {
            WebInfo web = Lanravia.BLL.WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(web))
            {
                return this.HttpNotFound();
            }
            ManagerDefaultController.AddModel model = new ManagerDefaultController.AddModel(web, "信息参数设置配置", "");
            StringBuilder sbScriptJs = new StringBuilder();
            sbScriptJs.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // The record id is read with GetHelper under the key "id", with 0 as the fallback; an
            // id that finds nothing leads to the else branch.
            long id = GetHelper.GetLong("id", 0);
            var m = UserAddressConfigManager.GetModelbyId(id);
            if (m != null)
            {
                // The form posts to the UserAddressConfigEdit action of the manager's
                // apiController and is filled with the loaded record's values.
                var html = SystemUIHelper.ToSetHtml(UserAddressConfigManager.GetFormValidator(webId).SetPostFormValidator(UserAddressConfigManager.apiController, "UserAddressConfigEdit"), m);
                model.FormItemList = new MvcHtmlString(html.Value);
                sbScriptJs.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(html.Key)));
            }
            else
            {
                // When no record is found, a blank form is still rendered so the page and its
                // scripts load normally.
                m = new UserAddressConfig();
                var html = SystemUIHelper.ToSetHtml(UserAddressConfigManager.GetFormValidator(webId).SetPostFormValidator(UserAddressConfigManager.apiController, "UserAddressConfigEdit"), m);
                model.FormItemList = new MvcHtmlString(html.Value);
                sbScriptJs.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(html.Key)));
                // An error alert is appended after the form scripts; its 'back' argument sends the
                // user back.
                sbScriptJs.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);

            }
            // Both branches end here, so ScriptCss always holds the iframe script and the form
            // scripts.
            model.ScriptCss = new MvcHtmlString(sbScriptJs.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        /// <summary>
        /// 添加信息参数设置
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        [PageAdminValidate("UserAddressConfigAdd", true)]
        [Description("添加信息参数设置")]
        public ActionResult UserAddressConfigAdd(long webId)
        {
            WebInfo web = Lanravia.BLL.WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(web))
            {
                return this.HttpNotFound();
            }
            ManagerDefaultController.AddModel model = new ManagerDefaultController.AddModel(web, "添加信息参数设置", "");
            StringBuilder sbScriptJs = new StringBuilder();
            sbScriptJs.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            var m = new UserAddressConfig();
            // This uses the same form validator as the edit page but posts to
            // UserAddressConfigAdd, filled from a new empty model.
            var html = SystemUIHelper.ToSetHtml(UserAddressConfigManager.GetFormValidator(webId).SetPostFormValidator(UserAddressConfigManager.apiController, "UserAddressConfigAdd"), m);
            model.FormItemList = new MvcHtmlString(html.Value);
            sbScriptJs.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(html.Key)));
            model.ScriptCss = new MvcHtmlString(sbScriptJs.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
    }
}
