/*
 * Checks whether an admin's comma-separated permission keys contain one key and reports the
 * outcome as a ResultModel code.
 */
using Lanravia.Models;
using System;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 管理员权限
    /// </summary>
    public static class AdminHelper
    {
        /// <summary>
        /// 管理员是否拥有权限键 key（PermissionsList 中逗号分隔的键，不区分大小写）
        /// </summary>
        public static ResultModel CheckMenus(this PermissionsAdmin admin, string key)
        {
            var result = new ResultModel("CheckMenus", 0, false);
            // Codes are 1001 for no admin, 1000 when the key is found and 1002 otherwise. E.g.
            // PermissionsList "OrderEdit, productadd" with key " ProductAdd " matches after
            // trimming and a case-insensitive compare, giving 1000. A blank key always gives 1002.
            if (admin == null)
            {
                result.Set(false, 1001, "请先登录！");
            }
            else if (!string.IsNullOrWhiteSpace(key) && (admin.PermissionsList ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(m => string.Equals(m.Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                result.Set(true, 1000, "有权限！");
            }
            else
            {
                result.Set(false, 1002, "您没有该操作的权限！");
            }
            return result;
        }
    }
}
