/*
 * Looks up administrators through the data layer; a blank user name returns null without a query,
 * and other names are trimmed first.
 */
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 管理员
    /// </summary>
    public static class PermissionsAdminManager
    {
        /// <summary>
        /// 按ID取管理员
        /// </summary>
        public static PermissionsAdmin GetModelbyId(long id)
        {
            return PermissionsAdminServices.GetModelbyId(id);
        }

        /// <summary>
        /// 按用户名取管理员，用户名为空或不存在时返回 null
        /// </summary>
        public static PermissionsAdmin GetModelbyUserName(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName)) return null;
            // Trimming lets a name with surrounding spaces still match the stored user name
            // exactly.
            return PermissionsAdminServices.GetModelbyUserName(userName.Trim());
        }
    }
}
