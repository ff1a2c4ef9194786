/*
 * Helpers for the EF mapping and the statement builders. They provide fluent extensions used by
 * each ModelCreating, typed collections that turn property lambdas into column names, and the
 * table-name lookup. GetName is the common step: PropertyDictionary keeps a key flag for each
 * column, while PropertyList keeps columns in order.
 */
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 映射配置扩展：IsUnicode（非字符列无作用）、HasDefaultValue（列默认值）、HasEnumColumnType（枚举存为整数）
    /// </summary>
    public static class ModelConfigurationExtensions
    {
        /// <summary>
        /// Returns config unchanged; on string properties, EF's own instance IsUnicode takes
        /// precedence over this extension.
        /// </summary>
        public static T IsUnicode<T>(this T config, bool isUnicode) where T : PrimitivePropertyConfiguration => config;

        public static T HasDefaultValue<T>(this T config, object value) where T : PrimitivePropertyConfiguration
        {
            // Stores the default only as the column annotation named DefaultValue.
            config.HasColumnAnnotation("DefaultValue", value);
            return config;
        }

        public static T HasEnumColumnType<T>(this T config) where T : PrimitivePropertyConfiguration => config;
    }

    /// <summary>
    /// 列名集合（值为是否主键/条件列）
    /// </summary>
    public class PropertyDictionary<T> : Dictionary<string, bool>
    {
        public PropertyDictionary<T> AddProperty(Expression<Func<T, object>> property, bool isKey = false)
        {
            // Uses indexer assignment, so adding the same property twice keeps one entry with the
            // last isKey.
            this[PropertyHelper.GetName(property)] = isKey;
            return this;
        }
    }

    /// <summary>
    /// 列名集合（有序）
    /// </summary>
    public class PropertyList<T> : List<string>
    {
        public PropertyList<T> AddProperty(Expression<Func<T, object>> property, bool isKey = false)
        {
            Add(PropertyHelper.GetName(property));
            return this;
        }
    }

    /// <summary>
    /// 属性名帮助
    /// </summary>
    public static class PropertyHelper
    {
        public static string GetName<T>(Expression<Func<T, object>> property)
        {
            // Lambdas over value-type properties are wrapped in a conversion to object, e.g. m =>
            // m.ID with a long ID, so the conversion is unwrapped first. A body that is not a
            // member access throws InvalidCastException.
            var body = property.Body is UnaryExpression u ? u.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// 加入列（可写作 PropertyHelper.AddProperty&lt;T&gt;(dic, m => m.X) 或 dic.AddProperty&lt;T&gt;(m => m.X)），返回可继续 .AddProperty(m => m.Y) 的集合
        /// </summary>
        public static PropertyDictionary<T> AddProperty<T>(this Dictionary<string, bool> dic, Expression<Func<T, object>> property, bool isKey = false)
        {
            // After the column is added, a plain Dictionary is copied into a new
            // PropertyDictionary<T>, so further calls must use the returned object. A dictionary
            // that already is a PropertyDictionary<T> is returned as itself.
            dic[GetName(property)] = isKey;
            if (dic is PropertyDictionary<T> same) return same;
            var result = new PropertyDictionary<T>();
            foreach (var d in dic) result[d.Key] = d.Value;
            return result;
        }

        public static PropertyList<T> AddProperty<T>(this List<string> list, Expression<Func<T, object>> property, bool isKey = false)
        {
            list.Add(GetName(property));
            if (list is PropertyList<T> same) return same;
            var result = new PropertyList<T>();
            result.AddRange(list);
            return result;
        }

        /// <summary>
        /// ExecuteNonQuery 结果中取生成的主键
        /// </summary>
        public static long GetLongValue(this IDictionary<string, object> dic, string key, long defaultValue)
        {
            // A null dictionary, a missing key and a null value all give defaultValue; any other
            // value goes through Convert.ToInt64.
            return dic != null && dic.TryGetValue(key, out var v) && v != null ? Convert.ToInt64(v) : defaultValue;
        }
    }

    /// <summary>
    /// 频道类型实体的表名
    /// </summary>
    public static class ChannelTypeManager
    {
        /// <summary>
        /// Every table name equals the entity type name passed in.
        /// </summary>
        public static string GetTable(string name) => name;
    }
}
