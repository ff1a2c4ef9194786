/*
 * Builds WebConfig from appSettings on first read and caches it. RemoveCache clears every cache
 * key starting with "WebConfig_", so the next read rebuilds it from configuration.
 */
using System.Configuration;

namespace Lanravia
{
    /// <summary>
    /// 站点运行配置
    /// </summary>
    public static class WebConfigManager
    {
        static string Command = "WebConfig";

        /// <summary>
        /// 读取配置（缓存）
        /// </summary>
        public static WebConfig GetConfigByCache()
        {
            string key = Command + "_Cache_";
            var model = CacheHelper.Get(key) as WebConfig;
            if (model == null)
            {
                // A missing or unparsable isDeBug setting leaves the flag false.
                bool.TryParse(ConfigurationManager.AppSettings["isDeBug"], out bool isDeBug);
                model = new WebConfig { isDeBug = isDeBug };
                CacheHelper.Set(key, model);
            }
            return model;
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
