/*
 * Builds parameterized SQLite INSERT, UPDATE and DELETE statements as DataExeHelper objects and
 * runs a list of them in order inside one transaction. The builders never touch the database. They
 * look up the DataModel table map to check string lengths, round decimals and convert values, and
 * any problem they record on the helper makes the whole batch fail when it runs. An insert can
 * publish its generated key under a placeholder name, and a later insert parameter that is zero
 * takes that key. The entity methods derive column lists from the mapping and wrap these builders.
 * DeleteEntity first reads the matching rows through ReadDataContext to collect their keys.
 */
using Lanravia.Data;
using Lanravia.Enum;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 写入上下文：实体的增删改，以及生成参数化语句并在一个事务中执行
    /// </summary>
    public class WriteDataContext : DbContext
    {
        /// <summary>
        /// Case-insensitive match on the store table name. It returns null for an unmapped name,
        /// and then no length or scale checks are applied.
        /// </summary>
        static DataTableInfo TableByName(string name) => DataModel.Tables.Values.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// 按映射检查字符串长度（超长则整批失败，如数据库截断错误）
        /// </summary>
        static object Value(DataExeHelper exe, DataTableInfo table, string column, object value)
        {
            // A string longer than MaxLength only records Error, overwriting any earlier one, and
            // the value is still returned. ExecuteNonQuery then fails the batch. Decimals are
            // rounded to the column scale, for example 3.14159 with scale 2 becomes 3.14.
            var c = table?.Column(column);
            if (value is string s && c?.MaxLength != null && s.Length > c.MaxLength)
                exe.Error = string.Format("{0}.{1} 超过长度 {2}", table.Name, column, c.MaxLength);
            if (value is decimal d && c?.Scale != null) value = Math.Round(d, c.Scale.Value);
            return DataModel.ToDb(value);
        }

        static object Get(object model, string property)
        {
            // Looks the value up by column name, so this works only where the store column name
            // equals the property name.
            var p = model.GetType().GetProperty(property);
            if (p == null) throw new InvalidOperationException("属性不存在：" + property);
            return p.GetValue(model);
        }

        #region 语句

        /// <summary>
        /// 主键占位符
        /// </summary>
        public string GetPlaceholder(string name) => "{" + name + "}";

        /// <summary>
        /// 插入语句；placeholder 不为空时记录生成的主键，后续语句中与占位名同名且为 0 的列取该主键
        /// </summary>
        public DataExeHelper GetInsert<T>(string table, T model, Dictionary<string, bool> columns, string placeholder)
        {
            // Builds the statement without executing it. The returned helper is passed to
            // ExecuteNonQuery together with any other statements in the batch.
            var info = TableByName(table);
            var exe = new DataExeHelper { Placeholder = placeholder, InsertColumns = new List<KeyValuePair<string, string>>() };
            int i = 0;
            foreach (var col in columns)
            {
                // A column marked true is the key. It is left out when the table is unknown, has
                // no key, or has an identity key, so SQLite generates the value. A non-identity
                // key is inserted as given.
                if (col.Value && (info == null || info.Key == null || info.Key.IsIdentity)) continue;
                var p = "@p" + i++;
                // InsertColumns links each column to its parameter, so ExecuteNonQuery can
                // substitute generated keys. For example, a UserOrderID parameter of 0 takes the
                // key an earlier insert stored under placeholder "{UserOrderID}".
                exe.InsertColumns.Add(new KeyValuePair<string, string>(col.Key, p));
                exe.Params[p] = Value(exe, info, col.Key, Get(model, col.Key));
            }
            // With columns {ID: true, UserID: false, FilePath: false} and an identity ID, this
            // gives INSERT INTO "T" ("UserID", "FilePath") VALUES (@p0, @p1).
            exe.Sql = string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2})", table,
                string.Join(", ", exe.InsertColumns.Select(c => "\"" + c.Key + "\"")), string.Join(", ", exe.InsertColumns.Select(c => c.Value)));
            return exe;
        }

        /// <summary>
        /// 更新语句：columns 中值为 true 的列作条件，其余列更新
        /// </summary>
        public DataExeHelper GetUpdate<T>(string table, T model, Dictionary<string, bool> columns)
        {
            // Uses AND between conditions, no affected-row check (-1) and no extra condition.
            return GetUpdate(table, model, columns, DataExeCompare.And, -1, "");
        }

        public DataExeHelper GetUpdate<T>(string table, T model, Dictionary<string, bool> columns, DataExeCompare compare, long expect, string sqlWhere)
        {
            // Columns marked false become SET assignments with the model's current values. Columns
            // marked true become equality conditions.
            return GetUpdate(table, model,
                columns.Where(c => !c.Value).Select(c => new DataExeUpdateParam(c.Key, DataFieldParamAs.Default, Get(model, c.Key))).ToList(),
                columns.Where(c => c.Value).Select(c => new DataExeWhereParam(c.Key, Get(model, c.Key))).ToList(),
                compare, expect, sqlWhere);
        }

        /// <summary>
        /// 更新语句
        /// </summary>
        /// <param name="expect">影响行数不大于该值时整批回滚（-1 不检查）</param>
        /// <param name="sqlWhere">附加的条件 SQL</param>
        public DataExeHelper GetUpdate<T>(string table, T model, List<DataExeUpdateParam> updates, List<DataExeWhereParam> wheres, DataExeCompare compare, long expect, string sqlWhere)
        {
            var info = TableByName(table);
            // When Expect is set, ExecuteNonQuery rolls back the batch if the affected rows are
            // less than or equal to it. For example, 0 means at least one row must match.
            var exe = new DataExeHelper { Expect = expect };
            var sets = new List<string>();
            foreach (var u in updates)
            {
                // SQL_ASIS values are spliced in as SQL expressions. For example, a value of
                // "number" - 2 gives SET "number" = "number" - 2. Parameter names use sets.Count,
                // so they stay unique even among verbatim entries.
                if (u.ParamAs == DataFieldParamAs.SQL_ASIS) { sets.Add("\"" + u.Column + "\" = " + u.Value); continue; }
                var p = "@u" + sets.Count;
                sets.Add("\"" + u.Column + "\" = " + p);
                exe.Params[p] = Value(exe, info, u.Column, u.Value);
            }
            exe.Sql = "UPDATE \"" + table + "\" SET " + string.Join(", ", sets) + Where(exe, info, wheres, compare, sqlWhere);
            return exe;
        }

        public DataExeHelper GetDelete(string table, List<DataExeWhereParam> wheres, long expect)
        {
            return GetDelete(table, wheres, DataExeCompare.And, expect);
        }

        public DataExeHelper GetDelete(string table, List<DataExeWhereParam> wheres, DataExeCompare compare, long expect)
        {
            var exe = new DataExeHelper { Expect = expect };
            // Values in the conditions are converted with ToDb but get no length check. An empty
            // condition list leaves no WHERE clause.
            exe.Sql = "DELETE FROM \"" + table + "\"" + Where(exe, TableByName(table), wheres, compare, "");
            return exe;
        }

        static string Where(DataExeHelper exe, DataTableInfo info, List<DataExeWhereParam> wheres, DataExeCompare compare, string sqlWhere)
        {
            var list = new List<string>();
            foreach (var w in wheres ?? new List<DataExeWhereParam>())
            {
                var p = "@w" + list.Count;
                // NUMBER-typed condition values are converted to decimal before binding.
                var value = w.ParamAs == DataFieldParamAs.NUMBER ? Convert.ToDecimal(w.Value) : w.Value;
                switch (w.CompareType)
                {
                    case DataFieldCompareType.Less:
                        // 可减少：列减去该值后不小于 0（扣减库存的防超卖条件）
                        list.Add("\"" + w.Column + "\" >= " + p);
                        break;
                    default:
                        // Every compare type other than Less becomes an equality test.
                        list.Add("\"" + w.Column + "\" = " + p);
                        break;
                }
                exe.Params[p] = DataModel.ToDb(value);
            }
            // The extra condition is parenthesised and joined with the same connector as the rest.
            // For example, [(ID, 5)] plus "number >= 1" under And gives WHERE "ID" = @w0 AND
            // (number >= 1). Under Or, the extra condition is ORed as well.
            if (!string.IsNullOrWhiteSpace(sqlWhere)) list.Add("(" + sqlWhere + ")");
            return list.Count == 0 ? "" : " WHERE " + string.Join(compare == DataExeCompare.Or ? " OR " : " AND ", list);
        }

        /// <summary>
        /// 在一个事务中执行；任一语句出错或影响行数未达要求时全部回滚。
        /// 返回 Key 是否成功，Value 为各占位符生成的主键
        /// </summary>
        public KeyValuePair<bool, Dictionary<string, object>> ExecuteNonQuery(List<DataExeHelper> list)
        {
            // Collects generated keys by placeholder. On failure the dictionary may still hold
            // keys from inserts that were rolled back.
            var keys = new Dictionary<string, object>();
            try
            {
                using (var conn = DataModel.Open())
                using (var tran = conn.BeginTransaction())
                {
                    foreach (var exe in list)
                    {
                        // An error recorded while building a statement aborts the batch before
                        // that statement runs. The catch below turns it into a false result.
                        if (exe.Error != null) throw new InvalidOperationException(exe.Error);
                        using (var cmd = new SQLiteCommand(exe.Sql, conn, tran))
                        {
                            foreach (var p in exe.Params)
                            {
                                var value = p.Value;
                                var column = exe.InsertColumns?.FirstOrDefault(c => c.Value == p.Key).Key;
                                // Only int or long zero is replaced, and only when an earlier
                                // statement in this batch stored a key under "{column}".
                                if (column != null && IsZero(value) && keys.TryGetValue("{" + column + "}", out var generated)) value = generated;
                                cmd.Parameters.AddWithValue(p.Key, value);
                            }
                            var rows = cmd.ExecuteNonQuery();
                            // Returning inside the using still disposes the connection after the
                            // explicit rollback.
                            if (exe.Expect > -1 && rows <= exe.Expect)
                            {
                                tran.Rollback();
                                return new KeyValuePair<bool, Dictionary<string, object>>(false, keys);
                            }
                            // Recorded right after each statement with a placeholder, so only
                            // later statements can use the key.
                            if (!string.IsNullOrEmpty(exe.Placeholder)) keys[exe.Placeholder] = conn.LastInsertRowId;
                        }
                    }
                    tran.Commit();
                }
                return new KeyValuePair<bool, Dictionary<string, object>>(true, keys);
            }
            catch (Exception e) when (e is SQLiteException || e is InvalidOperationException)
            {
                // Only SQLite and InvalidOperation exceptions become a false result. Other
                // exception types propagate, and the undisposed-commit path rolls the transaction
                // back.
                Trace.TraceError(e.ToString());
                return new KeyValuePair<bool, Dictionary<string, object>>(false, keys);
            }
        }

        /// <summary>
        /// A zero of any other numeric type, such as short or decimal, is not treated as "no key
        /// yet".
        /// </summary>
        static bool IsZero(object value) => value is long l && l == 0 || value is int i && i == 0;

        /// <summary>
        /// 执行 SQL，返回影响行数，出错返回 -1
        /// </summary>
        public long ExecuteSqlCommand(string sql, object param)
        {
            // Runs on its own connection without a transaction. Each public property of param
            // binds as @Name after ToDb, for example new { id = 3 } binds @id = 3.
            try
            {
                using (var conn = DataModel.Open())
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    if (param != null)
                        foreach (var p in param.GetType().GetProperties())
                            cmd.Parameters.AddWithValue("@" + p.Name, DataModel.ToDb(p.GetValue(param)));
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (SQLiteException e)
            {
                // Only SQLiteException is mapped to -1. Other exceptions propagate.
                Trace.TraceError(e.ToString());
                return -1;
            }
        }

        #endregion

        #region 实体

        static Dictionary<string, bool> AllColumns(DataTableInfo table)
        {
            // Marks only the key column true. Inserts skip it when it is an identity, and updates
            // use it as the sole condition.
            return table.Columns.ToDictionary(c => c.Name, c => c == table.Key);
        }

        public bool InsertEntity<T>(T model) where T : class => InsertListEntity(new List<T> { model });

        /// <summary>
        /// 插入多条（一个事务），并回写主键
        /// </summary>
        public bool InsertListEntity<T>(IList<T> list) where T : class
        {
            // Each item gets placeholder "{0}", "{1}" and so on, so each generated key can be read
            // back by index.
            var table = DataModel.Table(typeof(T));
            var exes = list.Select((m, i) => GetInsert(table.Name, m, AllColumns(table), "{" + i + "}")).ToList();
            var result = ExecuteNonQuery(exes);
            // Identity keys are written back only after the whole batch commits. LastInsertRowId
            // is converted to the key property's type, for example int.
            if (result.Key && table.Key.IsIdentity)
                for (int i = 0; i < list.Count; i++)
                    table.Key.Property.SetValue(list[i], Convert.ChangeType(result.Value["{" + i + "}"], table.Key.Property.PropertyType));
            return result.Key;
        }

        public bool UpdateEntity<T>(T model) where T : class => UpdateListEntity(new List<T> { model });

        /// <summary>
        /// 按主键更新多条（一个事务），任一条不存在则失败
        /// </summary>
        public bool UpdateListEntity<T>(IList<T> list) where T : class
        {
            var table = DataModel.Table(typeof(T));
            // Expect 0 makes any update that matches no row roll back the whole batch.
            return ExecuteNonQuery(list.Select(m => GetUpdate(table.Name, m, AllColumns(table), DataExeCompare.And, 0, "")).ToList()).Key;
        }

        public bool DeleteEntity<T>(Expression<Func<T, bool>> linqWhere) where T : class => DeleteEntity(linqWhere, null);

        /// <summary>
        /// 按条件删除，删除了记录时返回 true
        /// </summary>
        public bool DeleteEntity<T>(Expression<Func<T, bool>> linqWhere, PreOperation<T> pre) where T : class
        {
            var table = DataModel.Table(typeof(T));
            List<object> ids;
            // Keys are read on a separate connection that is closed before the deletes run in
            // their own transaction.
            using (var conn = DataModel.Open())
                ids = ReadDataContext.Where(ReadDataContext.Load(conn, pre), linqWhere).Select(m => table.Key.Property.GetValue(m)).ToList();
            if (ids.Count == 0) return false;
            // One DELETE per key, with no affected-row check, so a row deleted in between does not
            // fail the batch. Returns false when nothing matched the filter.
            return ExecuteNonQuery(ids.Select(id => GetDelete(table.Name, new List<DataExeWhereParam> { new DataExeWhereParam(table.Key.Name, id) }, -1)).ToList()).Key;
        }

        #endregion
    }
}
