/*
 * Keeps one cached list of all provinces, loaded through ProvinceServices, and filters it by
 * country into dictionaries that map ID text to name. Every cache key shares the Province prefix,
 * which RemoveCache passes to CacheHelper.RemoveStart.
 */
using Lanravia.DAL;
using Lanravia.Models;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 省/直辖市
    /// </summary>
    public static class ProvinceManager
    {
        static string Command = "Province";

        /// <summary>
        /// 全部省/直辖市（按ID排序，缓存）
        /// </summary>
        static IList<Province> GetCacheList()
        {
            string key = Command + "_CacheList_";
            var list = CacheHelper.Get(key) as IList<Province>;
            if (list == null)
            {
                // A null result from the service becomes an empty list before it is cached.
                list = ProvinceServices.GetAllList(0, null, m => m.ID, false) ?? new List<Province>();
                CacheHelper.Set(key, list);
            }
            return list;
        }

        /// <summary>
        /// 省/直辖市ID文本 → 名称（countryId 为 0 时全部国家/地区）
        /// </summary>
        public static Dictionary<string, string> GetDictionaryTo(int countryId = 0)
        {
            var dic = new Dictionary<string, string>();
            foreach (var m in GetCacheList())
                if (countryId == 0 || m.CountryID == countryId) dic[m.ID.ToString()] = m.title;
            return dic;
        }

        /// <summary>
        /// 某国家/地区的省/直辖市下拉选项（ID文本 → 名称）
        /// </summary>
        public static Dictionary<string, string> GetProvinceChosenList(int countryId)
        {
            // Unlike GetDictionaryTo, countryId 0 matches everything nowhere here: it matches only
            // provinces stored with country 0.
            var dic = new Dictionary<string, string>();
            foreach (var m in GetCacheList())
                if (m.CountryID == countryId) dic[m.ID.ToString()] = m.title;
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
