/*
 * Wraps Newtonsoft.Json with shared settings that skip reference loops. Blank or malformed input
 * turns into the type's default value instead of an exception.
 */
using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// JSON 序列化帮助
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 序列化设置：忽略循环引用（实体的导航属性互相引用）
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        /// <summary>
        /// 对象转为 JSON 文本
        /// </summary>
        public static string ToJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        /// <summary>
        /// JSON 文本转为对象，文本为空或格式错误时返回默认值
        /// </summary>
        public static T StringToJson<T>(string json)
        {
            // Example: null, "" or "  " gives null for reference types and 0 for int.
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
            catch (JsonException)
            {
                // Only JsonException is caught; other exceptions still reach the caller.
                return default(T);
            }
        }
    }
}
