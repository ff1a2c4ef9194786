/*
 * Resolves the signed-in user from the user names that SignInStandIn holds and wraps the loaded
 * record in an AuthorizeIdentity.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 当前登录身份（由登录服务 SignInStandIn 决定谁已登录）
    /// </summary>
    public static class AuthorizeIHelper
    {
        /// <summary>
        /// 当前登录的管理员（T 为 PermissionsAdmin）或会员（T 为 MemberUsers），未登录或用户不存在时返回 null
        /// </summary>
        public static AuthorizeIdentity<T> GetPrincipal<T>() where T : class
        {
            object user = null;
            // Any T other than PermissionsAdmin or MemberUsers leaves user null, so the result is
            // null.
            if (typeof(T) == typeof(PermissionsAdmin))
            {
                user = PermissionsAdminManager.GetModelbyUserName(SignInStandIn.AdminUserName);
            }
            else if (typeof(T) == typeof(MemberUsers))
            {
                string userName = SignInStandIn.MemberUserName;
                // The member name is skipped when blank and trimmed before the lookup; the admin
                // name above is passed as is.
                if (!string.IsNullOrWhiteSpace(userName)) user = MemberUsersServices.GetModelbyUserName(userName.Trim());
            }
            return user == null ? null : new AuthorizeIdentity<T>((T)user);
        }
    }
}
