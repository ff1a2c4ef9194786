/*
 * Read-only business access to order line items: it looks items up by ID, forwards list and count
 * queries unchanged to DAL.UserOrderItemServices, and adds GetListbyOrderId for fetching one
 * order's items. That helper is built on the unpaged GetAllList overload with a fixed filter and
 * ordering. The class keeps no state and has no write or cache methods.
 */
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia.BLL
{
    public class UserOrderItemManager
    {
        #region 属性 
        private static string Command = "UserOrderItem";
        #endregion
        /// <summary>
        /// 查询订单数据
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public static List<UserOrderItem> GetListbyOrderId(long orderID)
        {
            // Passes count 0 with a filter on UserOrderID, sorted by ID. isDesc keeps its default
            // of false, so items come back in ascending ID order.
            var list = GetAllList(0, linqWhere: m => m.UserOrderID == orderID, linqOrder: m => m.ID);
            // A null result from the DAL stays null rather than becoming an empty list, so callers
            // must check for it. Otherwise the items are copied into a List.
            return list == null ? null : list.ToList();
        }
        #region CURD
        #region 获取对象
        /// <summary>
        /// Direct DAL lookup by primary key.
        /// </summary>
        public static UserOrderItem GetModelbyId(long ID)
        {
            return DAL.UserOrderItemServices.GetModelbyId(ID);
        }
        #endregion

        #region 获取列表
        /// <summary>
        /// Paged read. doCount is filled by the DAL call.
        /// </summary>
        public static IList<UserOrderItem> GetAllList(int pageSize, int pageIndex, out long doCount, System.Linq.Expressions.Expression<Func<UserOrderItem, object>> linqOrder = default(System.Linq.Expressions.Expression<Func<UserOrderItem, object>>), bool isDesc = false, System.Linq.Expressions.Expression<Func<UserOrderItem, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderItem, bool>>))
        {
            return DAL.UserOrderItemServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere: linqWhere);
        }

        /// <summary>
        /// Paged read that takes several order expressions, each paired with a bool.
        /// </summary>
        public static IList<UserOrderItem> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<System.Linq.Expressions.Expression<Func<UserOrderItem, object>>, bool> linqOrder, System.Linq.Expressions.Expression<Func<UserOrderItem, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderItem, bool>>))
        {
            return DAL.UserOrderItemServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere: linqWhere);
        }

        /// <summary>
        /// Unpaged read with optional count, filter, ordering and direction.
        /// </summary>
        public static IList<UserOrderItem> GetAllList(int count = 0, System.Linq.Expressions.Expression<Func<UserOrderItem, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderItem, bool>>), System.Linq.Expressions.Expression<Func<UserOrderItem, object>> linqOrder = default(System.Linq.Expressions.Expression<Func<UserOrderItem, object>>), bool isDesc = false)
        {
            return DAL.UserOrderItemServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        public static IList<UserOrderItem> GetAllList(int count, System.Linq.Expressions.Expression<Func<UserOrderItem, bool>> linqWhere, Dictionary<System.Linq.Expressions.Expression<Func<UserOrderItem, object>>, bool> linqOrder)
        {
            return DAL.UserOrderItemServices.GetAllList(count, linqWhere, linqOrder);
        }
        #endregion

        #region 获取数量
        /// <summary>
        /// Counts rows matching linqWhere, or passes null through when it is omitted.
        /// </summary>
        public static long GetCount(System.Linq.Expressions.Expression<Func<UserOrderItem, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderItem, bool>>))
        {
            return DAL.UserOrderItemServices.GetCount(linqWhere);
        }
        #endregion
        #endregion
    }
}
