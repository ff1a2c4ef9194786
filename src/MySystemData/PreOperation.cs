/*
 * Captures an Include chain as a function and replays it on a query object that only records the
 * paths, so the read layer learns which navigations to load without touching a database. That
 * query wraps an empty sequence, so enumerating it yields nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 查询前的预操作（如 Include 导航属性）
    /// </summary>
    public class PreOperation<T> where T : class
    {
        readonly Func<IQueryable<T>, IQueryable<T>> operation;

        public PreOperation(Func<IQueryable<T>, IQueryable<T>> operation)
        {
            this.operation = operation;
        }

        /// <summary>
        /// 预操作所 Include 的导航路径
        /// </summary>
        public IList<string> GetIncludePaths()
        {
            var query = new IncludeQuery<T>();
            // A null operation yields no paths.
            operation?.Invoke(query);
            return query.Paths;
        }
    }

    /// <summary>
    /// 记录 Include 路径的查询（EF 的 Include 扩展方法对非 EF 查询调用其 Include(string) 方法）
    /// </summary>
    public class IncludeQuery<T> : IQueryable<T>
    {
        readonly IQueryable<T> inner = Enumerable.Empty<T>().AsQueryable();

        public List<string> Paths { get; } = new List<string>();

        public IncludeQuery<T> Include(string path)
        {
            // Returning this lets chained calls keep recording into one list, so x =>
            // x.Include("A").Include("B.C") gives "A" then "B.C".
            Paths.Add(path);
            return this;
        }

        public Type ElementType => inner.ElementType;
        public Expression Expression => inner.Expression;
        public IQueryProvider Provider => inner.Provider;
        public IEnumerator<T> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => inner.GetEnumerator();
    }
}
