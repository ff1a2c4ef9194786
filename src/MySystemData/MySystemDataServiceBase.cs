/*
 * Gives each entity service static read helpers that forward to the shared ReadContext without
 * passing a pre-operation, and a delete that forwards to WriteContext. A subclass adds only its
 * table mapping through ModelCreating. GetSum is the only helper that computes anything here; the
 * rest pass their arguments straight through.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据服务基类：子类以 ModelCreating 定义表映射，并使用公共的查询方法
    /// </summary>
    public abstract class MySystemDataServiceBase<T> : MyDataHelperAbstract where T : class
    {
        /// <summary>
        /// 实体与表的映射
        /// </summary>
        public abstract void ModelCreating(DbModelBuilder builder);

        /// <summary>
        /// 分页列表（pageIndex 从 1 开始）
        /// </summary>
        public static IList<T> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<T, object>> linqOrder = null, bool isDesc = false, Expression<Func<T, bool>> linqWhere = null)
        {
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 分页列表（多字段排序，值为是否倒序）
        /// </summary>
        public static IList<T> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<T, object>>, bool> linqOrder, Expression<Func<T, bool>> linqWhere = null)
        {
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 指定数量列表（0 为全部）
        /// </summary>
        public static IList<T> GetAllList(int count = 0, Expression<Func<T, bool>> linqWhere = null, Expression<Func<T, object>> linqOrder = null, bool isDesc = false)
        {
            return ReadContext.GetDataEntity(count, linqWhere, null, linqOrder, isDesc);
        }

        /// <summary>
        /// Like the overload above but with several sort keys, each mapped to true for descending,
        /// and with no default arguments.
        /// </summary>
        public static IList<T> GetAllList(int count, Expression<Func<T, bool>> linqWhere, Dictionary<Expression<Func<T, object>>, bool> linqOrder)
        {
            return ReadContext.GetDataEntity(count, linqWhere, null, linqOrder);
        }

        public static long GetCount(Expression<Func<T, bool>> linqWhere = null)
        {
            return ReadContext.CountEntity(linqWhere);
        }

        /// <summary>
        /// 求和
        /// </summary>
        public static decimal GetSum(Expression<Func<T, decimal>> selector, Expression<Func<T, bool>> linqWhere = null)
        {
            // Sums in memory: the selector is compiled once and applied to every matching row,
            // read with no limit and no ordering, so a condition that matches nothing gives 0.
            decimal sum = 0;
            var f = selector.Compile();
            foreach (var m in ReadContext.GetDataEntity(0, linqWhere, null, null, false)) sum += f(m);
            return sum;
        }

        public static bool DeleteList(Expression<Func<T, bool>> linqWhere)
        {
            return WriteContext.DeleteEntity(linqWhere);
        }
    }
}
