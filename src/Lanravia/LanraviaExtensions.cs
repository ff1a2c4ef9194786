/*
 * Extension methods that mostly forward to TimeHelper, NumberHelper, JsonHelper and
 * EncodingHelper, plus reflection helpers that copy properties or assign them from text. Set and
 * GetStringValue share TryConvert, which turns text into string, enum, bool, DateTime, primitive
 * or decimal values. It reports failure instead of throwing for the errors it catches. Clone
 * round-trips through JsonHelper, so it shares that helper's settings and returns default on
 * failure. Lanravia_FormatTime, Lanravia_ToJsonString and Lanravia_AddRangeOrCover do the same as
 * their unprefixed counterparts.
 */
using Lanravia.Enum;
using Lanravia.Extend;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Lanravia
{
    /// <summary>
    /// 常用扩展方法：字符串、时间、数字、JSON、对象复制与赋值、字典、枚举
    /// </summary>
    public static class LanraviaExtensions
    {
        #region 字符串

        /// <summary>
        /// HTML 编码（null 返回空字符串）
        /// </summary>
        public static string HtmlEncode(this string str)
        {
            return EncodingHelper.HtmlEncode(str);
        }

        /// <summary>
        /// 是否为 null、空或全为空白
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        #endregion

        #region 时间与数字

        /// <summary>
        /// 格式化时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string FormatTime(this DateTime time)
        {
            return TimeHelper.FormatTime(time);
        }

        /// <summary>
        /// 格式化时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string Lanravia_FormatTime(this DateTime time)
        {
            return TimeHelper.FormatTime(time);
        }

        /// <summary>
        /// 带时区的时间文本
        /// </summary>
        public static string FormatTimeWithTimeZone(this DateTime time)
        {
            return TimeExtensions.Lanravia_FormatTimeWithTimeZone(time);
        }

        /// <summary>
        /// 显示两位小数
        /// </summary>
        public static string ShowDecimal(this decimal value)
        {
            return NumberHelper.ShowDecimal(value);
        }

        #endregion

        #region JSON

        /// <summary>
        /// 对象转为 JSON 文本
        /// </summary>
        public static string ToJsonString(this object obj)
        {
            return JsonHelper.ToJsonString(obj);
        }

        /// <summary>
        /// 对象转为 JSON 文本
        /// </summary>
        public static string Lanravia_ToJsonString(this object obj)
        {
            return JsonHelper.ToJsonString(obj);
        }

        /// <summary>
        /// JSON 文本转为对象，文本为空或格式错误时返回默认值
        /// </summary>
        public static T StringToJson<T>(this string json)
        {
            return JsonHelper.StringToJson<T>(json);
        }

        #endregion

        #region 对象

        /// <summary>
        /// 深复制（JSON 往返）
        /// </summary>
        public static T Clone<T>(this T obj)
        {
            // Only what JSON carries survives: non-public members, and properties skipped by the
            // reference-loop setting, are missing from the copy. A failed round trip gives
            // default, not the input.
            if (obj == null) return default(T);
            return JsonHelper.StringToJson<T>(JsonHelper.ToJsonString(obj));
        }

        /// <summary>
        /// 把 source 的可读属性复制到 target 同名、类型兼容的可写属性，返回 target
        /// </summary>
        public static T CopyToModel<T>(this object source, T target)
        {
            if (source == null || target == null) return target;
            // Writable, non-indexer target properties are keyed by name. GroupBy keeps the first
            // when a hiding property repeats a base property's name, so ToDictionary cannot throw
            // on a duplicate key.
            var targetProperties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g.First());
            foreach (var sp in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!sp.CanRead || sp.GetGetMethod() == null || sp.GetIndexParameters().Length > 0) continue;
                if (!targetProperties.TryGetValue(sp.Name, out var tp)) continue;
                // The check uses declared types. A derived value fits a target of a base type, but
                // numbers are not widened, so an int source is not copied into a long target.
                if (!tp.PropertyType.IsAssignableFrom(sp.PropertyType)) continue;
                // Reference-type values are assigned as they are, so source and target then share
                // the same objects.
                tp.SetValue(target, sp.GetValue(source));
            }
            return target;
        }

        /// <summary>
        /// 按属性名以字符串赋值（转换为属性的类型：枚举、布尔、数字、时间等），无此属性或无法转换时不变
        /// </summary>
        public static void Set(this object obj, string property, string value)
        {
            if (obj == null || string.IsNullOrEmpty(property)) return;
            var type = obj.GetType();
            // An exact-case match is tried first and the case-insensitive lookup is only the
            // fallback, so "title" still finds Title.
            var p = type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance)
                ?? type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p == null || !p.CanWrite || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0) return;
            // If TryConvert fails, the property keeps its old value and Set returns without error.
            if (TryConvert(value, p.PropertyType, out var result)) p.SetValue(obj, result);
        }

        /// <summary>
        /// Converts text to the target type. string and object take the text unchanged, null
        /// included, and types it does not handle, such as Guid, give false.
        /// </summary>
        static bool TryConvert(string value, Type type, out object result)
        {
            result = null;
            if (type == typeof(string) || type == typeof(object))
            {
                result = value;
                return true;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            var t = underlying ?? type;
            // On blank text, reference types other than string and object fail. For example, Set
            // with "  " stores 0 in an int property and null in an int? property.
            if (string.IsNullOrWhiteSpace(value))
            {
                //空值：可空类型为 null，值类型为默认值
                result = underlying != null || !t.IsValueType ? null : Activator.CreateInstance(t);
                return underlying != null || t.IsValueType;
            }
            value = value.Trim();
            try
            {
                if (t.IsEnum)
                {
                    // Member names match without regard to case, and numeric text is accepted too,
                    // so "99" parses even when no member has that value.
                    result = System.Enum.Parse(t, value, true);
                    return true;
                }
                if (t == typeof(bool))
                {
                    // Only these eight words are accepted, case-insensitively after trimming; "y"
                    // or "2" fails.
                    switch (value.ToLowerInvariant())
                    {
                        case "true": case "1": case "on": case "yes": result = true; return true;
                        case "false": case "0": case "off": case "no": result = false; return true;
                        default: return false;
                    }
                }
                if (t == typeof(DateTime))
                {
                    // The invariant culture is tried before the server's culture, so text where
                    // day and month could swap is read month first whenever the invariant parse
                    // succeeds.
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt)
                        || DateTime.TryParse(value, out dt))
                    {
                        result = dt;
                        return true;
                    }
                    return false;
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    // Parsed with the invariant culture, so "12.5" gives 12.5 for decimal.
                    // Out-of-range text such as "300" for byte throws OverflowException, which is
                    // caught below as a failure.
                    result = Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            catch (ArgumentException) { }
            catch (InvalidCastException) { }
            return false;
        }

        #endregion

        #region 字典与列表

        /// <summary>
        /// 按键取值的文本（键可为 int、long、string 等，会转换为字典的键类型），无此键或值为 null 时返回 defaultValue
        /// </summary>
        public static string GetStringValue<TKey, TValue>(this IDictionary<TKey, TValue> dic, object key, string defaultValue = "")
        {
            // The key is turned into text and then into TKey through TryConvert, so 5, 5L and "5"
            // all find key 5 in an int-keyed dictionary. An empty string key becomes 0 there. Keys
            // that cannot be converted, and blank keys for a Nullable TKey, return defaultValue.
            if (dic == null || key == null || !TryConvert(Convert.ToString(key, CultureInfo.InvariantCulture), typeof(TKey), out var k) || k == null) return defaultValue;
            if (!dic.TryGetValue((TKey)k, out var value) || value == null) return defaultValue;
            return value.ToString();
        }

        /// <summary>
        /// 按键取值，无此键时返回默认值
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey key)
        {
            // A null dictionary or key returns default(TValue) without a lookup.
            if (dic == null || key == null) return default(TValue);
            return dic.TryGetValue(key, out var value) ? value : default(TValue);
        }

        /// <summary>
        /// 把 other 的脚本加入 list（同名覆盖），返回 list
        /// </summary>
        public static MyDictionary<string, ScriptType> AddRangeOrCover(this MyDictionary<string, ScriptType> list, MyDictionary<string, ScriptType> other)
        {
            // A null list is replaced by a new dictionary that only the return value carries, so
            // callers must use the result.
            if (list == null) list = new MyDictionary<string, ScriptType>();
            if (other != null)
                foreach (var item in other) list[item.Key] = item.Value;
            return list;
        }

        /// <summary>
        /// 把 other 的脚本加入 list（同名覆盖），返回 list
        /// </summary>
        public static MyDictionary<string, ScriptType> Lanravia_AddRangeOrCover(this MyDictionary<string, ScriptType> list, MyDictionary<string, ScriptType> other)
        {
            return list.AddRangeOrCover(other);
        }

        /// <summary>
        /// 加入多项（items 为 null 时不变），返回 list
        /// </summary>
        public static List<T> Lanravia_AddRange<T>(this List<T> list, IList<T> items)
        {
            // A null list stays null and is returned as it is.
            if (list != null && items != null) list.AddRange(items);
            return list;
        }

        #endregion

        #region 枚举

        /// <summary>
        /// 枚举类型的名称与值（每个值一项，取最先声明的名称）
        /// </summary>
        public static IList<KeyValuePair<string, int>> GetNameValueList(this System.Enum value)
        {
            var list = new List<KeyValuePair<string, int>>();
            if (value == null) return list;
            var seen = new HashSet<int>();
            // Only the enum's type is used, not the value passed in. Ordering by metadata token
            // follows declaration order, and the HashSet drops later aliases: enum { A = 1, B = 1,
            // C = 2 } gives A=1 and C=2.
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
            {
                int v = Convert.ToInt32(field.GetValue(null), CultureInfo.InvariantCulture);
                if (seen.Add(v)) list.Add(new KeyValuePair<string, int>(field.Name, v));
            }
            return list;
        }

        #endregion
    }
}
