/*
 * Reads whole tables from SQLite into typed lists and does all query work in memory. Each call
 * builds a Loader that caches tables per nesting level. The Loader fills reference navigations on
 * its own down to MaxDepth hops, and fills collections or deeper references only for Include
 * paths. The static helpers then apply the compiled condition, the ordering with primary key as
 * fallback, and paging, counting or grouping. A query therefore reads every row of its table and
 * of the tables it references, whatever the condition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 读取上下文：按表读出记录，按映射的外键填充导航属性，再在内存中执行调用方的筛选、排序、分页、计数与分组
    /// </summary>
    public class ReadDataContext
    {
        /// <summary>
        /// 引用导航填充的层数（如 ProductSku.Product.Channel）
        /// </summary>
        const int MaxDepth = 3;

        /// <summary>
        /// 一次查询内的表数据（每层各自一份实例，导航之间不成环）
        /// </summary>
        class Loader
        {
            readonly SQLiteConnection conn;
            /// <summary>
            /// The key joins the type's full name and level, as in "Lanravia.Models.Product#1", so
            /// a table needed at levels 0 and 1 is read from the database twice.
            /// </summary>
            readonly Dictionary<string, IList> cache = new Dictionary<string, IList>();
            public Loader(SQLiteConnection conn) { this.conn = conn; }

            public IList Get(Type type, int level)
            {
                var cacheKey = type.FullName + "#" + level;
                if (cache.TryGetValue(cacheKey, out var list)) return list;
                var table = DataModel.Table(type);
                list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
                using (var cmd = new SQLiteCommand("SELECT * FROM \"" + table.Name + "\"", conn))
                using (var reader = cmd.ExecuteReader())
                {
                    var ordinals = table.Columns.Select(c => reader.GetOrdinal(c.Name)).ToArray();
                    while (reader.Read())
                    {
                        var item = Activator.CreateInstance(type);
                        for (int i = 0; i < table.Columns.Count; i++)
                        {
                            var c = table.Columns[i];
                            c.Property.SetValue(item, DataModel.FromDb(reader.GetValue(ordinals[i]), c.Property.PropertyType, c.Scale));
                        }
                        list.Add(item);
                    }
                }
                cache[cacheKey] = list;
                // Only lists at levels 0 to MaxDepth-1 get references filled, each from the target
                // list one level down: a ProductSku at 0 gets its Product from level 1, that
                // Product its Channel from level 2, and level-3 objects keep null references.
                if (level < MaxDepth)
                    foreach (var nav in table.Navigations.Where(n => !n.IsCollection))
                        FillReference(list, nav, level);
                return list;
            }

            /// <summary>
            /// Indexes the target rows by primary key and converts each foreign key to the key's
            /// type before lookup, since boxed int 7 and boxed long 7 are not equal dictionary
            /// keys. A null or unmatched foreign key leaves the navigation unchanged, and a
            /// duplicate key keeps the last row.
            /// </summary>
            void FillReference(IList list, DataNavigationInfo nav, int level)
            {
                var targetTable = DataModel.Table(nav.Target);
                var targets = new Dictionary<object, object>();
                foreach (var t in Get(nav.Target, level + 1)) targets[targetTable.Key.Property.GetValue(t)] = t;
                foreach (var item in list)
                {
                    var fk = nav.ForeignKey.GetValue(item);
                    if (fk != null && targets.TryGetValue(Convert.ChangeType(fk, targetTable.Key.Property.PropertyType), out var target))
                        nav.Property.SetValue(item, target);
                }
            }

            /// <summary>
            /// Include 路径（可用 . 分隔多层）
            /// </summary>
            public void Include(IList list, Type type, string path, int level)
            {
                // Splits at the first dot only, so "Skus.Product" handles Skus here and hands
                // "Product" to the children one level down.
                var parts = path.Split(new[] { '.' }, 2);
                var table = DataModel.Table(type);
                var nav = table.Navigations.FirstOrDefault(n => n.Property.Name == parts[0]);
                // An unknown navigation name or an empty list ends the path quietly, along with
                // the rest of it.
                if (nav == null || list.Count == 0) return;
                IList children;
                if (nav.IsCollection)
                {
                    children = Get(nav.Target, level + 1);
                    // Children are grouped by foreign key as text and matched against each
                    // parent's key as text, which also pairs int and long keys. A parent without
                    // children gets an empty list, never null.
                    var groups = children.Cast<object>().GroupBy(c => Convert.ToString(nav.ForeignKey.GetValue(c))).ToDictionary(g => g.Key);
                    foreach (var item in list)
                    {
                        var childList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(nav.Target));
                        if (groups.TryGetValue(Convert.ToString(table.Key.Property.GetValue(item)), out var g))
                            foreach (var c in g) childList.Add(c);
                        nav.Property.SetValue(item, childList);
                    }
                }
                else
                {
                    // From MaxDepth on, Get no longer fills references, so this fills the one
                    // asked for. Either way children is the whole cached target list whose objects
                    // the items point to, and the rest of the path runs over all of it.
                    if (level >= MaxDepth) FillReference(list, nav, level);
                    children = Get(nav.Target, level + 1);
                }
                if (parts.Length > 1) Include(children, nav.Target, parts[1], level + 1);
            }
        }

        /// <summary>
        /// 读出实体（含导航）
        /// </summary>
        internal static List<T> Load<T>(SQLiteConnection conn, PreOperation<T> pre) where T : class
        {
            // A fresh Loader per call means nothing is cached between queries.
            var loader = new Loader(conn);
            var list = loader.Get(typeof(T), 0);
            if (pre != null)
                foreach (var path in pre.GetIncludePaths()) loader.Include(list, typeof(T), path, 0);
            return list.Cast<T>().ToList();
        }

        /// <summary>
        /// 筛选：条件读到空导航时该行不符合（与数据库连接查询一致）
        /// </summary>
        internal static IEnumerable<T> Where<T>(IEnumerable<T> list, Expression<Func<T, bool>> linqWhere)
        {
            if (linqWhere == null) return list;
            var f = linqWhere.Compile();
            return list.Where(m =>
            {
                // For example m => m.Product.Price > 0 on a row whose Product was not filled drops
                // that row; exceptions other than NullReferenceException still escape.
                try { return f(m); }
                catch (NullReferenceException) { return false; }
            });
        }

        static IEnumerable<T> Query<T>(Expression<Func<T, bool>> linqWhere, PreOperation<T> pre) where T : class
        {
            using (var conn = DataModel.Open()) return Where(Load(conn, pre), linqWhere).ToList();
        }

        /// <summary>
        /// Keys are taken in the dictionary's enumeration order, the first with OrderBy and the
        /// rest with ThenBy, descending where the value is true. A null or empty dictionary sorts
        /// by primary key ascending.
        /// </summary>
        static IEnumerable<T> Order<T>(IEnumerable<T> list, Dictionary<Expression<Func<T, object>>, bool> linqOrder) where T : class
        {
            IOrderedEnumerable<T> ordered = null;
            if (linqOrder != null)
                foreach (var o in linqOrder)
                {
                    var f = o.Key.Compile();
                    if (ordered == null) ordered = o.Value ? list.OrderByDescending(f) : list.OrderBy(f);
                    else ordered = o.Value ? ordered.ThenByDescending(f) : ordered.ThenBy(f);
                }
            if (ordered == null)
            {
                var key = DataModel.Table(typeof(T)).Key.Property;
                ordered = list.OrderBy(m => key.GetValue(m));
            }
            return ordered;
        }

        static Dictionary<Expression<Func<T, object>>, bool> OneOrder<T>(Expression<Func<T, object>> linqOrder, bool isDesc)
        {
            var dic = new Dictionary<Expression<Func<T, object>>, bool>();
            // A null key expression leaves the dictionary empty, which Order turns into
            // primary-key order, so isDesc is then ignored.
            if (linqOrder != null) dic.Add(linqOrder, isDesc);
            return dic;
        }

        public long CountEntity<T>(Expression<Func<T, bool>> linqWhere, PreOperation<T> pre = null) where T : class
        {
            return Query(linqWhere, pre).LongCount();
        }

        public IList<T> GetDataPageEntity<T>(int pageSize, int pageIndex, out long doCount, Expression<Func<T, object>> linqOrder, bool isDesc, Expression<Func<T, bool>> linqWhere, PreOperation<T> pre = null) where T : class
        {
            return GetDataPageEntity(pageSize, pageIndex, out doCount, OneOrder(linqOrder, isDesc), linqWhere, pre);
        }

        /// <summary>
        /// 分页（pageIndex 从 1 开始）
        /// </summary>
        public IList<T> GetDataPageEntity<T>(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<T, object>>, bool> linqOrder, Expression<Func<T, bool>> linqWhere, PreOperation<T> pre = null) where T : class
        {
            // doCount counts all matches before paging: 23 matches with pageSize 10 and pageIndex
            // 3 give doCount 23 and rows 21 to 23. A pageIndex below 1 acts as 1, and a pageSize
            // of 0 or less returns every match.
            var list = Query(linqWhere, pre).ToList();
            doCount = list.Count;
            if (pageIndex < 1) pageIndex = 1;
            var ordered = Order(list, linqOrder);
            return (pageSize > 0 ? ordered.Skip((pageIndex - 1) * pageSize).Take(pageSize) : ordered).ToList();
        }

        public IList<T> GetDataEntity<T>(int count, Expression<Func<T, bool>> linqWhere, PreOperation<T> pre, Expression<Func<T, object>> linqOrder, bool isDesc) where T : class
        {
            return GetDataEntity(count, linqWhere, pre, OneOrder(linqOrder, isDesc));
        }

        /// <summary>
        /// 指定数量（0 为全部）
        /// </summary>
        public IList<T> GetDataEntity<T>(int count, Expression<Func<T, bool>> linqWhere, PreOperation<T> pre, Dictionary<Expression<Func<T, object>>, bool> linqOrder) where T : class
        {
            var ordered = Order(Query(linqWhere, pre), linqOrder);
            return (count > 0 ? ordered.Take(count) : ordered).ToList();
        }

        /// <summary>
        /// 分组统计
        /// </summary>
        public IList<TResult> GetGroupByList<T, TKey, TResult>(int count, Expression<Func<T, bool>> linqWhere, Expression<Func<T, TKey>> keySelector,
            Expression<Func<TKey, IEnumerable<T>, TResult>> resultSelector, Func<TResult, object> linqOrder, bool isDesc = false) where T : class where TResult : class
        {
            // Groups in memory with compiled selectors and no Include paths. Without linqOrder the
            // groups keep the order in which each key first appears in the rows read.
            var groups = Query(linqWhere, null).GroupBy(keySelector.Compile(), resultSelector.Compile());
            if (linqOrder != null) groups = isDesc ? groups.OrderByDescending(linqOrder) : groups.OrderBy(linqOrder);
            return (count > 0 ? groups.Take(count) : groups).ToList();
        }
    }
}
