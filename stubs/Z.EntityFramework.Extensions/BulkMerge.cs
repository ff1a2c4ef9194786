// Stand-in for Z.EntityFramework.Extensions (ZZZ Projects, a commercial package that is not served here).
// Only what ProductSkuServices.Excel calls: DbContext.BulkMerge with its options. The merge is done for
// real through the project's data layer: rows whose ColumnPrimaryKeyExpression columns match are updated
// with the ColumnInputExpression columns, the others are inserted when InsertIfNotExists, in one transaction.
using Lanravia.Data;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Z.EntityFramework.Extensions
{
    public class BulkOperationOptions<T>
    {
        public bool AutoMapOutputDirection { get; set; } = true;
        /// <summary>
        /// BatchSize is never read in this stub, so all rows go in one call, while in
        /// Z.EntityFramework.Extensions it sets how many rows each batch holds.
        /// </summary>
        public int BatchSize { get; set; }
        public Func<DbContext, DbContext> ContextFactory { get; set; }
        public bool InsertIfNotExists { get; set; }
        public Expression<Func<T, object>> ColumnPrimaryKeyExpression { get; set; }
        public Expression<Func<T, object>> ColumnInputExpression { get; set; }
    }

    public static class DbContextExtensions
    {
        public static void BulkMerge<T>(this DbContext context, IEnumerable<T> entities, Action<BulkOperationOptions<T>> options) where T : class
        {
            var o = new BulkOperationOptions<T>();
            options?.Invoke(o);
            // This stub accepts only the project's WriteDataContext and throws for any other
            // context, whereas the library's BulkMerge works on an ordinary DbContext.
            var write = (o.ContextFactory?.Invoke(context) ?? context) as WriteDataContext
                ?? throw new InvalidOperationException("BulkMerge needs the project's write context");
            var table = DataModel.Table(typeof(T));
            var keys = Columns(o.ColumnPrimaryKeyExpression) ?? new List<string> { table.Key.Name };
            var inputs = Columns(o.ColumnInputExpression) ?? table.Columns.Where(c => c != table.Key).Select(c => c.Name).ToList();
            var existing = MySystemDataServiceBase<T>.ReadContext.GetDataEntity<T>(0, null, null, null, false);

            var exes = new List<DataExeHelper>();
            foreach (var item in entities)
            {
                var match = existing.FirstOrDefault(e => keys.All(k => Equals(Get(e, k), Get(item, k))));
                if (match != null)
                {
                    var columns = inputs.Where(c => !keys.Contains(c)).ToDictionary(c => c, c => false);
                    var id = table.Key.Property.GetValue(match);
                    table.Key.Property.SetValue(item, id);
                    columns[table.Key.Name] = true;
                    exes.Add(write.GetUpdate(table.Name, item, columns));
                }
                else if (o.InsertIfNotExists)
                {
                    var columns = inputs.Union(keys).ToDictionary(c => c, c => false);
                    exes.Add(write.GetInsert(table.Name, item, columns, ""));
                }
            }
            if (!write.ExecuteNonQuery(exes).Key) throw new InvalidOperationException("BulkMerge failed");
        }

        static object Get(object item, string name) => item.GetType().GetProperty(name).GetValue(item);

        static List<string> Columns<T>(Expression<Func<T, object>> expression)
        {
            if (expression == null) return null;
            var body = expression.Body is UnaryExpression u ? u.Operand : expression.Body;
            if (body is NewExpression n) return n.Arguments.Select(a => ((MemberExpression)a).Member.Name).ToList();
            return new List<string> { ((MemberExpression)body).Member.Name };
        }
    }
}
