// Stand-in for the CMS's admin and member sign-in services, which are not part of this fragment.
// It only decides who is signed in: the user names come from the appSettings "SignIn.Admin" and
// "SignIn.Member" of Web.config (empty or absent = nobody signed in); tests may set them directly.
// The users themselves are ordinary rows (PermissionsAdmin, MemberUsers) found by AuthorizeIHelper.
using System.Configuration;

namespace Lanravia
{
    /// <summary>
    /// 登录服务的替身：决定当前登录的管理员与会员
    /// </summary>
    public static class SignInStandIn
    {
        static string adminUserName;
        static string memberUserName;

        /// <summary>
        /// 已登录管理员的用户名（默认取 appSettings 的 SignIn.Admin；空为未登录；设为 null 恢复取配置）
        /// </summary>
        public static string AdminUserName
        {
            get => adminUserName ?? ConfigurationManager.AppSettings["SignIn.Admin"] ?? string.Empty;
            set => adminUserName = value;
        }

        /// <summary>
        /// 已登录会员的用户名（默认取 appSettings 的 SignIn.Member；空为未登录；设为 null 恢复取配置）
        /// </summary>
        public static string MemberUserName
        {
            get => memberUserName ?? ConfigurationManager.AppSettings["SignIn.Member"] ?? string.Empty;
            set => memberUserName = value;
        }
    }
}
