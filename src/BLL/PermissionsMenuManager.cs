/*
 * Caches each site's full list of admin menus under a "PermissionsMenu_" key and finds a menu by
 * its permission key in memory, ignoring case. RemoveCache drops every such list so that the next
 * lookup reloads from the data layer.
 */
using Lanravia.DAL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia.BLL
{
    /// <summary>
    /// 后台菜单
    /// </summary>
    public static class PermissionsMenuManager
    {
        static string Command = "PermissionsMenu";

        /// <summary>
        /// 站点的全部菜单（缓存）
        /// </summary>
        static IList<PermissionsMenu> GetCacheList(long webInfoId)
        {
            string key = Command + "_CacheList_" + webInfoId;
            var list = CacheHelper.Get(key) as IList<PermissionsMenu>;
            if (list == null)
            {
                list = PermissionsMenuServices.GetAllList(0, m => m.WebInfoId == webInfoId, m => m.ID, false);
                // A null load is not cached, so the next call tries the data layer again.
                if (list != null) CacheHelper.Set(key, list);
            }
            // Returns an empty list in place of null, so callers can enumerate the result without
            // checking.
            return list ?? new List<PermissionsMenu>();
        }

        /// <summary>
        /// 站点中权限键为 key 的菜单（不区分大小写），没有时返回 null
        /// </summary>
        public static PermissionsMenu GetModelbyCheckKey(long webInfoId, string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return null;
            key = key.Trim();
            // If two keys differ only in case, the first in ID order wins.
            return GetCacheList(webInfoId).FirstOrDefault(m => string.Equals(m.CheckKey, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }
    }
}
