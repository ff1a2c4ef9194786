/*
 * Process-wide key/value cache with optional absolute expiry, held in one static
 * ConcurrentDictionary that every caller shares. Expiry is checked only when an entry is read.
 */
using System;
using System.Collections.Concurrent;

namespace Lanravia
{
    /// <summary>
    /// 内存缓存（线程安全，可设过期时间）
    /// </summary>
    public static class CacheHelper
    {
        class CacheItem
        {
            public object Value;
            public DateTime? Expires;
        }

        /// <summary>
        /// Keys compare ordinally, so "Country_" and "country_" are different entries.
        /// </summary>
        static readonly ConcurrentDictionary<string, CacheItem> cache = new ConcurrentDictionary<string, CacheItem>(StringComparer.Ordinal);

        /// <summary>
        /// 读取缓存，不存在或已过期返回 null
        /// </summary>
        public static object Get(string key)
        {
            if (key == null || !cache.TryGetValue(key, out var item)) return null;
            // Expiry times are in UTC. An expired entry is removed when it is read; otherwise it
            // stays until it is overwritten or removed.
            if (item.Expires.HasValue && item.Expires.Value <= DateTime.UtcNow)
            {
                cache.TryRemove(key, out _);
                return null;
            }
            return item.Value;
        }

        /// <summary>
        /// 写入缓存（不过期）
        /// </summary>
        public static void Set(string key, object value)
        {
            Set(key, value, null);
        }

        /// <summary>
        /// 写入缓存，到期后失效
        /// </summary>
        public static void Set(string key, object value, TimeSpan timeOut)
        {
            Set(key, value, (DateTime?)DateTime.UtcNow.Add(timeOut));
        }

        static void Set(string key, object value, DateTime? expires)
        {
            if (key == null) return;
            // A null value removes the key, so null is never stored and Get returns null for both
            // missing and removed keys.
            if (value == null)
            {
                cache.TryRemove(key, out _);
                return;
            }
            // Replaces any existing entry together with its expiry; e.g. Set(k, v, 10 minutes)
            // followed by Set(k, v2) leaves k with no expiry.
            cache[key] = new CacheItem { Value = value, Expires = expires };
        }

        /// <summary>
        /// 移除以 prefix 开头的全部缓存（空字符串清空全部）
        /// </summary>
        public static void RemoveStart(string prefix)
        {
            prefix = prefix ?? string.Empty;
            // Keys returns a snapshot, so entries can be removed while the loop runs.
            foreach (var key in cache.Keys)
                if (key.StartsWith(prefix, StringComparison.Ordinal)) cache.TryRemove(key, out _);
        }
    }
}
