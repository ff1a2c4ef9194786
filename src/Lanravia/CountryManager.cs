/*
 * Caches the full country list under one key and builds an ID-to-English-name map from it.
 * RemoveCache clears every key that starts with "Country_", including the list key.
 */
using Lanravia.DAL;
using Lanravia.Models;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 国家/地区
    /// </summary>
    public static class CountryManager
    {
        static string Command = "Country";

        /// <summary>
        /// 全部国家/地区（按ID排序，缓存）
        /// </summary>
        public static IList<Country> GetDictionary()
        {
            string key = Command + "_CacheList_";
            var list = CacheHelper.Get(key) as IList<Country>;
            if (list == null)
            {
                // A null query result is replaced by an empty list, which is cached too, so an
                // empty table is not queried again until RemoveCache runs.
                list = CountryServices.GetAllList(0, null, m => m.ID, false) ?? new List<Country>();
                CacheHelper.Set(key, list);
            }
            return list;
        }

        /// <summary>
        /// 国家/地区ID文本 → 英文名称
        /// </summary>
        public static Dictionary<string, string> GetDictionaryToEn()
        {
            var dic = new Dictionary<string, string>();
            // Builds a new map on each call from the cached list; each key is the ID as text, e.g.
            // 5 becomes "5".
            foreach (var m in GetDictionary())
                dic[m.ID.ToString()] = m.titleEn;
            return dic;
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
