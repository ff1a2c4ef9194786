/*
 * Builds a table map once per process from the code-first model that every concrete subclass of
 * MySystemDataServiceBase<> configures in its ModelCreating method, then uses that map to create
 * SQLite tables and to convert values between CLR and database form. Build runs each service's
 * ModelCreating on one shared DbModelBuilder and builds the model with SqlClient 2008 provider
 * info, reading only its metadata. From that metadata it copies table names, scalar columns, keys,
 * index annotations, navigations and store associations into DataTableInfo objects keyed by CLR
 * type. Tables caches the result behind a lock, CreateTables turns it into DDL, and
 * WriteDataContext reads the same map for its statements.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 表的列
    /// </summary>
    public class DataColumnInfo
    {
        /// <summary>
        /// Store column name, used verbatim in the generated DDL and in the INSERT, UPDATE and
        /// WHERE text.
        /// </summary>
        public string Name;
        public PropertyInfo Property;
        /// <summary>
        /// True for store-generated identity columns: ColumnSql then emits INTEGER PRIMARY KEY
        /// AUTOINCREMENT, and GetInsert leaves the key out of the insert.
        /// </summary>
        public bool IsIdentity;
        /// <summary>
        /// Null when the mapping uses the max-length constant, so the length check in
        /// WriteDataContext.Value is skipped.
        /// </summary>
        public int? MaxLength;
        /// <summary>
        /// Decimal scale, used to round values both before writing and when reading through FromDb.
        /// </summary>
        public byte? Scale;
        /// <summary>
        /// Raw "DefaultValue" annotation. DefaultSql renders it, and any non-null default also
        /// makes the column NOT NULL.
        /// </summary>
        public object DefaultValue;
    }

    /// <summary>
    /// 导航属性
    /// </summary>
    public class DataNavigationInfo
    {
        public PropertyInfo Property;
        /// <summary>
        /// CLR type at the far end of the navigation. IsCollection is true when that end's
        /// multiplicity is Many.
        /// </summary>
        public Type Target;
        public bool IsCollection;
        /// <summary>
        /// 外键属性：引用导航在本实体上，集合导航在目标实体上
        /// </summary>
        public PropertyInfo ForeignKey;
    }

    /// <summary>
    /// 实体对应的表
    /// </summary>
    public class DataTableInfo
    {
        /// <summary>
        /// Store table name: the entity set's Table, or its Name when no table is set.
        /// </summary>
        public string Name;
        public Type EntityType;
        /// <summary>
        /// Scalar column whose name is among the store key properties. With several key columns,
        /// the last one mapped is kept.
        /// </summary>
        public DataColumnInfo Key;
        public List<DataColumnInfo> Columns = new List<DataColumnInfo>();
        public List<DataNavigationInfo> Navigations = new List<DataNavigationInfo>();
        /// <summary>
        /// Complete FOREIGN KEY table-constraint clauses, appended after the column definitions in
        /// CREATE TABLE.
        /// </summary>
        public List<string> ForeignKeys = new List<string>();
        /// <summary>
        /// Complete CREATE INDEX statements, run after the CREATE TABLE for this table.
        /// </summary>
        public List<string> Indexes = new List<string>();

        /// <summary>
        /// Case-insensitive match on the column name. Returns null when the column is not mapped.
        /// </summary>
        public DataColumnInfo Column(string name) => Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// 数据模型：汇总所有数据服务的 ModelCreating 映射，读出表、列、主键、外键与导航；建表
    /// </summary>
    public static class DataModel
    {
        /// <summary>
        /// Lock for the one-time Build. tables stays null until first access, and connectionString
        /// overrides the config value when set.
        /// </summary>
        static readonly object locker = new object();
        static Dictionary<Type, DataTableInfo> tables;
        static string connectionString;

        /// <summary>
        /// 连接字符串（默认取 Web.config 的 Lanravia）
        /// </summary>
        public static string ConnectionString
        {
            // An explicit value wins. Otherwise the "Lanravia" connection string from
            // configuration is used, or null when neither exists.
            get => connectionString ?? ConfigurationManager.ConnectionStrings["Lanravia"]?.ConnectionString;
            set => connectionString = value;
        }

        public static SQLiteConnection Open()
        {
            var conn = new SQLiteConnection(ConnectionString);
            conn.Open();
            using (var cmd = new SQLiteCommand("PRAGMA foreign_keys = ON;", conn)) cmd.ExecuteNonQuery();
            return conn;
        }

        /// <summary>
        /// 所有表
        /// </summary>
        public static IDictionary<Type, DataTableInfo> Tables
        {
            // The first access runs Build under the lock, and the second null check stops a thread
            // that was waiting from building again. Later reads return the cached dictionary
            // without locking.
            get
            {
                if (tables == null)
                    lock (locker)
                        if (tables == null) tables = Build();
                return tables;
            }
        }

        /// <summary>
        /// Throws for any type that no service's ModelCreating mapped.
        /// </summary>
        public static DataTableInfo Table(Type type)
        {
            if (Tables.TryGetValue(type, out var t)) return t;
            throw new InvalidOperationException("实体未映射：" + type.FullName);
        }

        static Dictionary<Type, DataTableInfo> Build()
        {
            var builder = new DbModelBuilder();
            var baseType = typeof(MySystemDataServiceBase<>);
            // Scans this assembly for concrete, non-generic-definition types with
            // MySystemDataServiceBase<> somewhere in their base chain.
            foreach (var type in typeof(DataModel).Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && IsService(t, baseType)))
            {
                var m = type.GetMethod("ModelCreating", new[] { typeof(DbModelBuilder) });
                // Each service is created through its parameterless constructor and adds its
                // mappings to the same builder, so every entity ends up in one model.
                m.Invoke(Activator.CreateInstance(type), new object[] { builder });
            }
            // Only the resulting metadata is read. The SQLite SQL is produced here and in
            // WriteDataContext, not by the provider.
            var model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));

            // Maps each conceptual entity name to its CLR type, so that mappings and navigation
            // ends can be resolved to types.
            var clrTypes = new Dictionary<string, Type>();
            foreach (var et in model.ConceptualModel.EntityTypes) clrTypes[et.Name] = ClrType(et);

            var result = new Dictionary<Type, DataTableInfo>();
            foreach (var esm in model.ConceptualToStoreMapping.EntitySetMappings)
                foreach (var etm in esm.EntityTypeMappings)
                {
                    // EntityType is null for IsTypeOf mappings, so the first type in
                    // IsOfEntityTypes is used instead.
                    var ctype = (EntityType)(etm.EntityType ?? etm.IsOfEntityTypes.First());
                    var clr = clrTypes[ctype.Name];
                    var info = new DataTableInfo { EntityType = clr };
                    foreach (var frag in etm.Fragments)
                    {
                        var set = frag.StoreEntitySet;
                        // Every fragment assigns the table name, so with several fragments the
                        // last one wins.
                        info.Name = set.Table ?? set.Name;
                        var keys = set.ElementType.KeyProperties.Select(k => k.Name).ToList();
                        foreach (var pm in frag.PropertyMappings.OfType<ScalarPropertyMapping>())
                        {
                            var col = pm.Column;
                            var c = new DataColumnInfo
                            {
                                Name = col.Name,
                                Property = clr.GetProperty(pm.Property.Name),
                                IsIdentity = col.IsStoreGeneratedIdentity,
                                MaxLength = col.IsMaxLengthConstant ? null : col.MaxLength,
                                Scale = col.Scale,
                                DefaultValue = Annotation(col, "DefaultValue"),
                            };
                            info.Columns.Add(c);
                            if (keys.Contains(col.Name)) info.Key = c;
                        }
                        // Collects index annotations per column. For example, an unnamed unique
                        // index on column Email of table Users yields CREATE UNIQUE INDEX IF NOT
                        // EXISTS "Users_Email" ON "Users" ("Email"). Columns A (Order 1) and B
                        // (Order 0) sharing index IX_AB yield "Users_IX_AB" on ("B", "A"). If any
                        // part of a group is unique, the whole index is unique.
                        var indexes = new List<(string Name, int Order, string Column, bool IsUnique)>();
                        foreach (var col in set.ElementType.Properties)
                            if (Annotation(col, "Index") is IndexAnnotation ia)
                                foreach (var idx in ia.Indexes)
                                    indexes.Add((idx.Name ?? col.Name, idx.Order, col.Name, idx.IsUnique));
                        // 同名索引的各列合为一个索引（按 Order 排列）；单列索引以列名为名，多列索引以索引名为名
                        foreach (var g in indexes.GroupBy(i => i.Name))
                            info.Indexes.Add(string.Format("CREATE {0}INDEX IF NOT EXISTS \"{1}_{2}\" ON \"{1}\" ({3})",
                                g.Any(i => i.IsUnique) ? "UNIQUE " : "", info.Name, g.Count() == 1 ? g.First().Column : g.Key, string.Join(", ", g.OrderBy(i => i.Order).Select(i => "\"" + i.Column + "\""))));
                    }
                    foreach (var nav in ctype.NavigationProperties)
                    {
                        var n = new DataNavigationInfo
                        {
                            Property = clr.GetProperty(nav.Name),
                            Target = clrTypes[nav.ToEndMember.GetEntityType().Name],
                            IsCollection = nav.ToEndMember.RelationshipMultiplicity == RelationshipMultiplicity.Many,
                        };
                        // Associations without a referential constraint carry no foreign key here,
                        // so they are skipped.
                        var constraint = ((AssociationType)nav.RelationshipType).Constraint;
                        if (constraint == null) continue;
                        // For a collection, the foreign key is the first constraint property on
                        // the target type. For a reference, it is the first dependent property on
                        // this type. A reference on the principal side has neither and is left
                        // out.
                        if (n.IsCollection) n.ForeignKey = n.Target.GetProperty(constraint.ToProperties[0].Name);
                        else if (nav.GetDependentProperties().Any()) n.ForeignKey = clr.GetProperty(nav.GetDependentProperties().First().Name);
                        else continue;
                        info.Navigations.Add(n);
                    }
                    // Keyed by CLR type. If a type were mapped twice, the later mapping would
                    // overwrite the earlier one.
                    result[clr] = info;
                }

            // 外键约束（级联删除按映射）
            foreach (var assoc in model.StoreModel.AssociationTypes)
            {
                // Each store association adds one FOREIGN KEY clause to its dependent table, using
                // only the first column of the constraint. ON DELETE CASCADE is added when the
                // principal role's delete behaviour is Cascade.
                var c = assoc.Constraint;
                var principal = model.StoreModel.Container.EntitySets.First(s => s.ElementType == c.FromRole.GetEntityType());
                var dependent = model.StoreModel.Container.EntitySets.First(s => s.ElementType == c.ToRole.GetEntityType());
                // The dependent table is found by its store name among the tables already built.
                var table = result.Values.First(t => t.Name == (dependent.Table ?? dependent.Name));
                table.ForeignKeys.Add(string.Format("FOREIGN KEY (\"{0}\") REFERENCES \"{1}\" (\"{2}\"){3}",
                    c.ToProperties[0].Name, principal.Table ?? principal.Name, c.FromProperties[0].Name,
                    c.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
            }
            return result;
        }

        static bool IsService(Type t, Type generic)
        {
            // Walks the whole base-type chain, so indirect subclasses of the generic service base
            // also count.
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == generic) return true;
            return false;
        }

        static Type ClrType(EntityType et)
        {
            // Reads the entity type's metadata property whose name ends in ":ClrType".
            var p = et.MetadataProperties.FirstOrDefault(m => m.Name.EndsWith(":ClrType"));
            return (Type)p.Value;
        }

        static object Annotation(EdmProperty col, string name)
        {
            // Suffix match on the annotation name, for example "DefaultValue" or "Index". Returns
            // null when the annotation is absent.
            return col.MetadataProperties.FirstOrDefault(m => m.Name.EndsWith(":" + name))?.Value;
        }

        /// <summary>
        /// 创建缺少的表（应用启动时调用）
        /// </summary>
        public static void CreateTables()
        {
            // Runs all DDL in one transaction. An exception before Commit leaves it uncommitted,
            // and disposing the transaction rolls it back.
            using (var conn = Open())
            using (var tran = conn.BeginTransaction())
            {
                foreach (var t in Tables.Values)
                {
                    var sb = new StringBuilder();
                    sb.Append("CREATE TABLE IF NOT EXISTS \"").Append(t.Name).Append("\" (");
                    // Column definitions come first, then the foreign key clauses, all inside the
                    // same parentheses.
                    sb.Append(string.Join(", ", t.Columns.Select(ColumnSql).Concat(t.ForeignKeys)));
                    sb.Append(")");
                    // The table statement runs before its indexes, which need the table. Because
                    // of IF NOT EXISTS, an existing table is left as it is, and columns added to
                    // the mapping later are not added to it.
                    foreach (var sql in new[] { sb.ToString() }.Concat(t.Indexes))
                        using (var cmd = new SQLiteCommand(sql, conn, tran)) cmd.ExecuteNonQuery();
                }
                tran.Commit();
            }
        }

        static string ColumnSql(DataColumnInfo c)
        {
            var type = Nullable.GetUnderlyingType(c.Property.PropertyType) ?? c.Property.PropertyType;
            // An identity column becomes the rowid alias, and nullability and defaults are ignored
            // for it.
            if (c.IsIdentity) return "\"" + c.Name + "\" INTEGER PRIMARY KEY AUTOINCREMENT";
            // string and DateTime map to TEXT, decimal to DECIMAL, double and float to REAL. Every
            // other type, including int, long, bool and enums, maps to INTEGER.
            string sqlType = type == typeof(string) ? "TEXT" : type == typeof(DateTime) ? "TEXT"
                : type == typeof(decimal) ? "DECIMAL" : type == typeof(double) || type == typeof(float) ? "REAL" : "INTEGER";
            // Reads as (non-nullable value type) OR (has a default). For example, a long UserID
            // becomes "UserID" INTEGER NOT NULL, an int? with no default stays nullable, and a
            // string with ColumnType_LimitText becomes "title" TEXT NOT NULL DEFAULT ''.
            var sql = "\"" + c.Name + "\" " + sqlType + (Nullable.GetUnderlyingType(c.Property.PropertyType) == null && type != typeof(string) || c.DefaultValue != null ? " NOT NULL" : "");
            if (c.DefaultValue != null) sql += " DEFAULT " + DefaultSql(c.DefaultValue);
            return sql;
        }

        static string DefaultSql(object value)
        {
            // ColumnDefault is emitted as raw SQL, bool as 1 or 0, and strings are quoted with
            // embedded quotes doubled. Enums become their numeric value, and anything else becomes
            // invariant text in parentheses, for example 0.5m gives (0.5).
            switch (value)
            {
                case ColumnDefault d: return d.Sql;
                case bool b: return b ? "1" : "0";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case System.Enum e: return Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture);
                default: return "(" + Convert.ToString(value, CultureInfo.InvariantCulture) + ")";
            }
        }

        #region 值转换

        /// <summary>
        /// Fixed-width text with seven fractional digits. DateTime columns are TEXT, so string
        /// order matches time order.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

        /// <summary>
        /// CLR 值转为数据库值
        /// </summary>
        public static object ToDb(object value)
        {
            // null becomes DBNull, DateTime becomes DateFormat text, bool becomes 1L or 0L, and
            // enums become long. Everything else passes through unchanged.
            switch (value)
            {
                case null: return DBNull.Value;
                case DateTime d: return d.ToString(DateFormat, CultureInfo.InvariantCulture);
                case bool b: return b ? 1L : 0L;
                case System.Enum e: return Convert.ToInt64(e);
                case decimal m: return m;
                default: return value;
            }
        }

        /// <summary>
        /// 数据库值转为 CLR 值
        /// </summary>
        public static object FromDb(object value, Type type, byte? scale = null)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            // t equals type only when the type is not Nullable<>. A database NULL therefore
            // becomes default(T), such as 0 or false, for plain value types, and null for
            // Nullable<> and reference types.
            if (value == null || value is DBNull) return t == type && t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (t == typeof(DateTime))
                return value is DateTime dt ? dt : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (t.IsEnum) return System.Enum.ToObject(t, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            // Any non-zero integer reads as true.
            if (t == typeof(bool)) return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (t == typeof(decimal))
            {
                var d = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                // For example, 1.2345 read with scale 2 returns 1.23.
                return scale.HasValue ? Math.Round(d, scale.Value) : d;
            }
            // Remaining types, for example an INTEGER read into an int property, go through
            // invariant Convert.ChangeType.
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// 列默认值的 SQL 表达式（ColumnType_LimitText 等）
    /// </summary>
    public sealed class ColumnDefault
    {
        /// <summary>
        /// Holds a SQL expression that DefaultSql emits verbatim, without quoting.
        /// </summary>
        public ColumnDefault(string sql) { Sql = sql; }
        public string Sql { get; }
    }
}
