/*
 * Caches sites by ID, decides whether a site may be served, and resolves which site's data a
 * copy-sharing site reads. GetRealChannelTypeWebId reads through the same cache as
 * GetModelbyCacheId. A cached site is reused until RemoveCache drops every key that starts with
 * "WebInfo_".
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lanravia.BLL
{
    /// <summary>
    /// 站点
    /// </summary>
    public static class WebInfoManager
    {
        static string Command = "WebInfo";

        /// <summary>
        /// 按ID取站点（缓存）
        /// </summary>
        public static WebInfo GetModelbyCacheId(long id)
        {
            string key = Command + "_Cache_" + id;
            var model = CacheHelper.Get(key) as WebInfo;
            if (model == null)
            {
                model = WebInfoServices.GetModelbyId(id);
                // A missing site is not cached, so each lookup of an unknown ID queries again.
                if (model != null) CacheHelper.Set(key, model);
            }
            return model;
        }

        /// <summary>
        /// 站点检查：站点存在且已启用时返回 true；返回 false 时页面应答 404（调用处写作 if (!Check404(web)) return 404）
        /// </summary>
        public static bool Check404(WebInfo model)
        {
            // A null site and a disabled site give the same false result.
            return model != null && model.status;
        }

        /// <summary>
        /// 站点列表（count 为 0 时全部）
        /// </summary>
        public static IList<WebInfo> GetAllList(int count, Expression<Func<WebInfo, bool>> linqWhere)
        {
            return WebInfoServices.GetAllList(count, linqWhere);
        }

        /// <summary>
        /// 数据所在的站点ID：共享站点（copyshare）取被复制的站点，否则为本站点
        /// </summary>
        public static long GetRealChannelTypeWebId(long webId)
        {
            var model = GetModelbyCacheId(webId);
            // For example, site 7 of type copyshare with CopyWebInfoId 3 returns 3. Any other
            // type, a CopyWebInfoId of 0, or an unknown site returns 7.
            if (model != null && model.CopyWebType == WebType.copyshare && model.CopyWebInfoId > 0)
                return model.CopyWebInfoId;
            return webId;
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
