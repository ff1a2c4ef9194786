/*
 * Guards MVC admin pages before the action runs. With no signed-in administrator it sets a 401
 * result. Otherwise, only when IsCheck is true and CheckKey is non-empty, it checks the key with
 * CheckMenus and sets a 403 result if that fails; setting Result stops the action from running.
 */
using System.Net;
using System.Web.Mvc;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台页面的权限校验：未登录（401）或管理员没有该权限（403）时拒绝
    /// </summary>
    public class PageAdminValidateAttribute : ActionFilterAttribute
    {
        /// <param name="checkKey">权限键</param>
        /// <param name="isCheck">是否校验权限键（否则只要求已登录）</param>
        /// <param name="isChannelType">权限键后加 _{webInfoChannelTypeId}</param>
        public PageAdminValidateAttribute(string checkKey, bool isCheck, bool isChannelType = false)
        {
            CheckKey = checkKey; IsCheck = isCheck; IsChannelType = isChannelType;
        }

        public string CheckKey { get; }
        public bool IsCheck { get; }
        public bool IsChannelType { get; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>()?.UserModel;
            if (admin == null)
            {
                filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.Unauthorized, "您还没有登录或已登录超时！");
                return;
            }
            // Either condition leaves a signed-in administrator through unchecked.
            if (!IsCheck || string.IsNullOrEmpty(CheckKey)) return;
            var key = CheckKey;
            // Appends the route's webInfoChannelTypeId, or 0 when it is missing, as in "Edit_0".
            if (IsChannelType) key += "_" + (filterContext.RouteData.Values["webInfoChannelTypeId"] ?? "0");
            if (!admin.CheckMenus(key).success)
                filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.Forbidden, "您没有该操作的权限！");
        }
    }
}
