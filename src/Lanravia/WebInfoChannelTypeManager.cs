/*
 * Caches channel types under keys that share the Command prefix. Each read checks the cache, loads
 * from the service on a miss and stores the result. Insert saves, clears every key under the
 * prefix and then publishes the saved model, so each site's ID-to-name dictionary is rebuilt on
 * its next read.
 */
using Lanravia.DAL;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 栏目类型
    /// </summary>
    public static class WebInfoChannelTypeManager
    {
        static string Command = "WebInfoChannelType";

        /// <summary>
        /// 按ID取栏目类型（缓存）
        /// </summary>
        public static WebInfoChannelType GetModelbyCacheId(long id)
        {
            string key = Command + "_Cache_" + id;
            var model = CacheHelper.Get(key) as WebInfoChannelType;
            if (model == null)
            {
                model = WebInfoChannelTypeServices.GetModelbyId(id);
                if (model != null) CacheHelper.Set(key, model);
            }
            return model;
        }

        /// <summary>
        /// 站点的栏目类型（ID → 名称，缓存）
        /// </summary>
        public static Dictionary<long, string> GetDictionaryList(long webId)
        {
            string key = Command + "_GetDictionaryList_" + webId;
            var dic = CacheHelper.Get(key) as Dictionary<long, string>;
            if (dic == null)
            {
                dic = new Dictionary<long, string>();
                foreach (var m in WebInfoChannelTypeServices.GetAllList(0, m => m.TargetWebInfoId == webId, m => m.ID, false))
                    dic[m.ID] = m.Name;
                CacheHelper.Set(key, dic);
            }
            // Hands back a copy, so a caller that edits its dictionary leaves the cached one
            // intact.
            return new Dictionary<long, string>(dic);
        }

        /// <summary>
        /// 保存新的栏目类型，并发布给订阅者（如商品类型的默认字段与菜单）
        /// </summary>
        public static bool Insert(WebInfoChannelType model)
        {
            model.ID = WebInfoChannelTypeServices.Insert(model);
            // An ID of zero or less from the service counts as a failed save; the cache is kept
            // and nothing is published.
            if (model.ID <= 0) return false;
            RemoveCache();
            SubscriberManager.Publish(model);
            return true;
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
