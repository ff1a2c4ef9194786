/*
 * Checks, before a Web API action runs, that an administrator is signed in and, when a permission
 * key is set, that CheckMenus accepts the key. On failure it sets the response, which keeps the
 * action from running, with a ResultModel carrying code 2004700 and 401 for no login, or 2004800
 * and 403 for a missing permission.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台接口的权限校验：未登录或管理员没有该权限时拒绝
    /// </summary>
    public class ApiAdminValidateAttribute : ActionFilterAttribute
    {
        /// <param name="checkKey">权限键，为空则只要求已登录</param>
        /// <param name="isChannelType">权限键后加 _{webInfoChannelTypeId}</param>
        public ApiAdminValidateAttribute(string checkKey, bool isChannelType = false)
        {
            CheckKey = checkKey; IsChannelType = isChannelType;
        }

        public string CheckKey { get; }
        public bool IsChannelType { get; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            var result = new ResultModel(CheckKey);
            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>()?.UserModel;
            var status = HttpStatusCode.OK;
            if (admin == null)
            {
                result.Set(false, 2004700, "您还没有登录或已登录超时！");
                status = HttpStatusCode.Unauthorized;
            }
            else if (!string.IsNullOrEmpty(CheckKey))
            {
                var key = CheckKey;
                if (IsChannelType)
                {
                    // For channel-type keys the route value is appended, so key "Edit" with
                    // webInfoChannelTypeId 5 is checked as "Edit_5", and as "Edit_0" when the
                    // route has no such value.
                    actionContext.ControllerContext.RouteData.Values.TryGetValue("webInfoChannelTypeId", out var typeId);
                    key += "_" + (typeId ?? "0");
                }
                if (!admin.CheckMenus(key).success)
                {
                    result.Set(false, 2004800, "您没有该操作的权限！");
                    status = HttpStatusCode.Forbidden;
                }
            }
            if (status != HttpStatusCode.OK)
                actionContext.Response = actionContext.Request.CreateResponse(status, result);
        }
    }
}
