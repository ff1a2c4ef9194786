/*
 * Stores the request's signed-in member in HttpContext.Items before each action, storing null for
 * no member or for a member whose Status is false. CurrentMember reads that entry back for the
 * same request.
 */
using System.Web.Mvc;

namespace Lanravia.Models
{
    /// <summary>
    /// 前台页面的会员识别：本次请求的登录会员（已停用的会员按访客处理），页面据此判断登录与订单归属
    /// </summary>
    public class PageMemberUserValidateAttribute : ActionFilterAttribute
    {
        const string Key = "PageMemberUser";

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var member = AuthorizeIHelper.GetPrincipal<MemberUsers>()?.UserModel;
            filterContext.HttpContext.Items[Key] = member != null && member.Status ? member : null;
        }

        /// <summary>
        /// 本次请求已识别的会员
        /// </summary>
        public static MemberUsers CurrentMember() => System.Web.HttpContext.Current?.Items[Key] as MemberUsers;
    }
}
