/*
 * Exposes admin POST endpoints for listing, editing, adding, deleting and copying
 * UserAddressConfig records, each delegating the data work to UserAddressConfigManager. The list
 * endpoint builds a paged, filtered query from posted paging values and a body filter model, then
 * wraps the rows with the grid definition for the given webId. Edit and add fill a fresh entity
 * from posted fields chosen by the manager's form validator before saving it. Delete and copy take
 * a comma-separated id list and reject an empty one. Every write endpoint records a success or
 * failure entry in the permissions log under the current admin's identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.ComponentModel;
using Lanravia.Models;
using Lanravia.BLL;
using Lanravia.DAL;
using System.Linq.Expressions;
namespace Lanravia.Controllers
{
    /// <summary>
    /// 信息参数设置API管理
    /// </summary>
    public class UserAddressConfig_ApiManagerController : MyApiController
    {
        /// <summary>
        /// 获取信息参数置列表
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidate("UserAddressConfigList", false)]
        [Description("获取信息参数置列表")]
        public ResultModel UserAddressConfigList(long webId, [FromBody] GetUserAddressConfigModel model)
        {
            // The result is named after the action, and the final SetCurrentPostLang call is
            // applied to it before returning.
            var res = new ResultModel("UserAddressConfigList");
            int page = PostHelper.GetInt("page", 1);
            int pagenum = PostHelper.GetInt("rp", 23);
            // Paging is clamped rather than rejected. A page of 0 or less becomes 1, and a page
            // size outside 1 to 2000 becomes 20. For example, rp=5000 gives 20, but an absent rp
            // keeps the default of 23.
            if (page < 1) { page = 1; }
            if (pagenum < 1 || pagenum > 2000) { pagenum = 20; }
            long totalCount = 0;
            IList<UserAddressConfig> list;
            Dictionary<Expression<Func<UserAddressConfig, object>>, bool> keyValues = new Dictionary<Expression<Func<UserAddressConfig, object>>, bool>();
            // This is the single sort entry, on Pid. GetAllList decides what the false flag means
            // for the ordering.
            keyValues.Add(m => m.Pid, false);
            // The predicate starts from True so each optional filter can be chained with And. With
            // neither Title nor Name given, no filter narrows the query.
            var condition = MyExtensions.True<UserAddressConfig>();
            // This check reads model directly, so the request must carry a body for the filter
            // model.
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                // Filters match by substring. Title "abc" matches any record whose Title contains
                // "abc".
                condition = condition.And(li => li.Title.Contains(model.Title));
            }
            if (!string.IsNullOrWhiteSpace(model.Name))
            {
                condition = condition.And(li => li.Name.Contains(model.Name));
            }
            // totalCount is filled through the out parameter and counts all matching rows, not
            // just this page. It is passed on so the grid can report paging.
            list = UserAddressConfigManager.GetAllList(pagenum, page, out totalCount, keyValues, condition);
            // The response combines the grid definition for webId with the current page, the total
            // and the rows.
            res.Set(true, 0, "获取数据成功！", UserAddressConfigManager.GetGrid(webId).ToResultJson(page, totalCount, list), false);
            return res.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑信息参数置信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidate("UserAddressConfigEdit", false)]
        [Description("编辑信息参数置信息")]
        public ResultModel UserAddressConfigEdit(long webId)
        {
            var res = new ResultModel("UserAddressConfigEditAPI");
            // The admin identity is fetched up front so both the success and failure log entries
            // can name the operator.
            AuthorizeIdentity<PermissionsAdmin> admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            var model = new UserAddressConfig();
            // The id is read on its own because the validator-driven fill below sets only the
            // fields listed in the form validator array.
            model.ID = PostHelper.GetLong("id");
            // The log text is built from the ID alone, before the other fields are filled.
            string tip_content = "修改信息参数置信息[ID:" + model.ID.ToString() + "]";
            UI.GetPostValue(model, UserAddressConfigManager.GetFormValidator(webId).formValidatorArray);
            res = UserAddressConfigManager.Update(model, webId);
            if (res.success)
            {

                PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, "成功" + tip_content);
                // On success the content is set to "location", whereas delete and copy clear it to
                // an empty string.
                res.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, tip_content + "失败:" + res.showMessage);
            }
            return res.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加信息参数置信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidate("UserAddressConfigAdd", false)]
        [Description("添加信息参数置信息")]
        public ResultModel UserAddressConfigAdd(long webId)
        {
            var res = new ResultModel("UserAddressConfigAddAPI");
            AuthorizeIdentity<PermissionsAdmin> admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            var model = new UserAddressConfig();
            UI.GetPostValue(model, UserAddressConfigManager.GetFormValidator(webId).formValidatorArray);
            // The log text is built after GetPostValue so that it can include the posted Name.
            string tip_content = "添加信息参数置信息[" + model.Name + "]";
            res = UserAddressConfigManager.Insert(model, webId);
            if (res.success)
            {

                PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, "成功" + tip_content);
                res.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, tip_content + "失败:" + res.showMessage);
            }
            return res.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除信息参数置信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidate("UserAddressConfigDelete", false)]
        [Description("删除信息参数置信息")]
        public ResultModel UserAddressConfigDelete(long webId)
        {
            var res = new ResultModel("UserAddressConfigDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // The id field is split on commas. For example, "3,7,9" becomes [3, 7, 9], and a null
            // or empty list produces error code 10000 without calling the manager.
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                res.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // The ids are embedded as JSON in the log text, so the entry records exactly which
                // records were targeted.
                string tip_content = "删除信息参数置参数信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // The whole list is deleted in one call scoped to webId, and the single result
                // decides which log entry is written.
                res = UserAddressConfigManager.DeleteList(ids, webId);
                if (res.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, "成功" + tip_content);
                    res.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, tip_content + "失败:" + res.showMessage);
                }
            }
            return res.SetCurrentPostLang();
        }
        /// <summary>
        /// 复制信息参数
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidate("UserAddressConfigAdd", false)]
        [Description("复制信息参数")]
        public ResultModel UserAddressConfigCopy(long webId)
        {
            // Copying is guarded by the same UserAddressConfigAdd permission as adding.
            var res = new ResultModel("UserAddressConfigCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                res.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string tip_content = "复制信息参数[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Unlike DeleteList, CopyList is called without webId.
                res = UserAddressConfigManager.CopyList(ids);
                if (res.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, "成功" + tip_content);
                    res.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.UserAddressConfigLogType.UserAddressConfig, admin.UserModel.ID, admin.UserModel.UserName, admin.UserModel.Name, tip_content + "失败:" + res.showMessage);
                }
            }
            return res.SetCurrentPostLang();
        }
        /// <summary>
        /// This is the body filter for the list endpoint. A null or whitespace Title or Name is
        /// ignored, and a non-empty value becomes a substring match.
        /// </summary>
        public class GetUserAddressConfigModel
        {
            public string Title { get; set; }
            public string Name { get; set; }
        }
    }
}
