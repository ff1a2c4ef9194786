/*
 * Loads all front-end templates once and keys them by ID. The dictionary is kept in the shared
 * cache under one fixed key, so later calls reuse it until that cache entry is removed.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 前台模板
    /// </summary>
    public static class RazorCshtmlManager
    {
        /// <summary>
        /// 所有模板（按 ID）
        /// </summary>
        public static Dictionary<long, RazorCshtml> GetAllDictionaryTo()
        {
            var dic = CacheHelper.Get("RazorCshtml_All_") as Dictionary<long, RazorCshtml>;
            if (dic == null)
            {
                // ToDictionary throws if two templates share an ID.
                dic = MySystemDataServiceBase<RazorCshtml>.GetAllList(0).ToDictionary(m => m.ID);
                CacheHelper.Set("RazorCshtml_All_", dic);
            }
            return dic;
        }
    }
}
