/*
 * Builds query predicates: True starts a chain, and And joins two lambdas into one body over a
 * single parameter. The result is therefore one plain lambda, not two lambdas called together.
 */
using System;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 查询条件组合
    /// </summary>
    public static class MyExtensions
    {
        /// <summary>
        /// 恒为真的条件（用作组合的起点）
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            return m => true;
        }

        /// <summary>
        /// 两个条件同时成立
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            // If one side is null, the other is returned unchanged; if both are null, the result
            // is null.
            if (first == null) return second;
            if (second == null) return first;
            var parameter = first.Parameters[0];
            // The second lambda's parameter is replaced by the first's, because a lambda body may
            // only refer to that lambda's own parameters.
            var right = new ParameterRebinder(second.Parameters[0], parameter).Visit(second.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(first.Body, right), parameter);
        }

        /// <summary>
        /// 把表达式中的一个参数换成另一个
        /// </summary>
        class ParameterRebinder : ExpressionVisitor
        {
            readonly ParameterExpression from;
            readonly ParameterExpression to;

            public ParameterRebinder(ParameterExpression from, ParameterExpression to)
            {
                this.from = from;
                this.to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == from ? to : base.VisitParameter(node);
            }
        }
    }
}
