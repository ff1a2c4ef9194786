/*
 * Business-layer access to order history log records: it defines the admin grid for browsing them,
 * stamps and inserts new entries, deletes them, and forwards list, count and sum queries unchanged
 * to DAL.UserOrderHistoryLogServices. Each write that succeeds calls RemoveCache, which drops
 * every cache entry keyed under this class's prefix. Writes report through a ResultModel tagged
 * with Command, using numeric codes to tell the outcomes apart. The read methods add nothing of
 * their own and hold no state.
 */
using Lanravia.Enum;
using Lanravia.Models;
using static Lanravia.UIContextBase;
using System;
using System.Collections.Generic;

namespace Lanravia.BLL
{
    public class UserOrderHistoryLogManager
    {
        #region 属性 
        /// <summary>
        /// Used in three places: as the grid's data command (with "List" appended), as the cache
        /// key prefix, and as the ResultModel tag. Renaming it changes all three together.
        /// </summary>
        private static string Command = "UserOrderHistoryLog";

        #region Grid
        /// <summary>
        /// The grid loads its rows through "Shop_ApiManager" with the command
        /// "UserOrderHistoryLogList" and uses paging. Each GridColumn pairs a header with a field
        /// name and a delegate that pulls the cell value out of a UserOrderHistoryLog.
        /// </summary>
        public static FlexiGrid GetGrid(long webId)
        {
            FlexiGrid grid = SimpleGrid("Shop_ApiManager", Command + "List");
            grid.SetUsePager(true);
            grid.AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.ID), align: "left", width: 50));
            grid.AddGridColumn(new GridColumn("操作类型", "UserOrderLogType", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.UserOrderLogType.ToString()), align: "left", width: 60));
            // For entries whose UserOrderLogType is 用户, the user ID cell is left blank. For every
            // other type, ExecuteUserID is shown as text.
            grid.AddGridColumn(new GridColumn("用户ID", "ExecuteUserID", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.UserOrderLogType == UserOrderLogType.用户 ? "" : m.ExecuteUserID.ToString() ?? ""), align: "center", width: 100));
            grid.AddGridColumn(new GridColumn("操作人", "UserName", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.UserName), align: "center", width: 100));
            grid.AddGridColumn(new GridColumn("操作方法", "UserAction", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.UserAction.ToString()), align: "left", width: 60));
            grid.AddGridColumn(new GridColumn("订单号", "UserOrderID", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.UserOrderID), align: "left", width: 200));
            grid.AddGridColumn(new GridColumn("渠道", "ConfigName", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.ConfigName), align: "left", width: 200));
            grid.AddGridColumn(new GridColumn("交易号", "TradeNo", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.TradeNo), align: "left", width: 200));
            grid.AddGridColumn(new GridColumn("费用", "Price", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.Price), align: "left", width: 200));
            grid.AddGridColumn(new GridColumn("操作", "Comment", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.Comment), align: "left", width: 120));
            // AddTime is shown through TimeHelper.FormatTime rather than the raw value.
            grid.AddGridColumn(new GridColumn("操作时间", "AddTime", GridServiceFun.Creat<UserOrderHistoryLog>(m => TimeHelper.FormatTime(m.AddTime)), align: "center", width: 120));
            // This is the only column that passes isOrder: false. The others keep the default.
            grid.AddGridColumn(new GridColumn("操作IP", "AddIp", GridServiceFun.Creat<UserOrderHistoryLog>(m => m.AddIp), align: "center", width: 100, isOrder: false));
            AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            grid.AddGridSearch(new GridSearch(DoNetControl.Text, true, "UserOrderID", "订单号", "", 0));
            // MinTime and MaxTime carry the same label and make a pair of date inputs that bound
            // the add-time range.
            grid.AddGridSearch(new GridSearch(DoNetControl.Date, true, "MinTime", "添加时间", "", 100));
            grid.AddGridSearch(new GridSearch(DoNetControl.Date, true, "MaxTime", "添加时间", "", 100));
            return grid;
        }
        # endregion
        #endregion

        #region CURD
        /// <summary>
        /// Clears by prefix. For example, any key starting with "UserOrderHistoryLog_" is removed,
        /// so entries for all queries of this type go at once.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }

        #region 添加修改
        /// <summary>
        /// A null model returns code 1001 with no DAL call. Otherwise, text fields are shortened,
        /// the time and IP are stamped, and the record is stored. A positive new ID gives code 1002
        /// with the model attached; anything else gives 1003.
        /// </summary>
        public static ResultModel Insert(UserOrderHistoryLog model)
        {
            ResultModel rm = new ResultModel(Command);
            if (model == null)
            {
                rm.Set(false, 1001, "未找到对象！");
                return rm;
            }
            // StringHelper.GetLength2 limits each of these fields to 200 before storage.
            model.UserName = StringHelper.GetLength2(model.UserName, 200);
            model.ConfigName = StringHelper.GetLength2(model.ConfigName, 200);
            model.TradeNo = StringHelper.GetLength2(model.TradeNo, 200);
            model.UserName = StringHelper.GetLength2(model.UserName, 200);
            // AddTime and AddIp are always overwritten here, so any values the caller set are
            // discarded.
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            // The DAL returns the new ID, which is written back into the model. A result of 0 or
            // below counts as failure, and then the cache is left untouched.
            model.ID = DAL.UserOrderHistoryLogServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                rm.Set(true, 1002, "操作成功！", model);
                return rm;
            }
            rm.Set(false, 1003, "操作失败！");
            return rm;
        }
        #endregion

        #region 删除
        /// <summary>
        /// The record is looked up first. A missing ID still reports success (code 3000, data 0),
        /// so deleting the same ID twice is not an error. The cache is cleared only when a row is
        /// actually deleted.
        /// </summary>
        public static ResultModel DeletebyId(long id)
        {
            ResultModel rm = new ResultModel(Command);
            var model = GetModelbyId(id);
            if (model == null)
            {
                rm.Set(true, 3000, "操作成功！", 0);
            }
            else if (DAL.UserOrderHistoryLogServices.DeletebyId(id))
            {
                RemoveCache();
                rm.Set(true, 3002, "操作成功！", null);
            }
            else
            {
                rm.Set(false, 3003, "操作失败！");
            }
            return rm;
        }

        /// <summary>
        /// A null or empty list fails with code 4000 without reaching the DAL. Otherwise one bulk
        /// DAL delete decides between 4004, which clears the cache, and 4005.
        /// </summary>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel rm = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                rm.Set(false, 4000, "请选择要删除的信息！");
            }
            else if (DAL.UserOrderHistoryLogServices.DeleteList(idlist))
            {
                RemoveCache();
                rm.Set(true, 4004, "操作成功！");
            }
            else
            {
                rm.Set(false, 4005, "操作失败！");
            }
            return rm;
        }
        #endregion

        #region 获取对象
        /// <summary>
        /// Reads straight from the DAL. Nothing here consults or fills the cache.
        /// </summary>
        public static UserOrderHistoryLog GetModelbyId(long ID)
        {
            return DAL.UserOrderHistoryLogServices.GetModelbyId(ID);
        }
        #endregion

        #region 获取列表
        /// <summary>
        /// Paged read with one order expression and a direction flag. doCount comes back from the
        /// DAL call.
        /// </summary>
        public static IList<UserOrderHistoryLog> GetAllList(int pageSize, int pageIndex, out long doCount, System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, object>> linqOrder = default(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, object>>), bool isDesc = false, System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>>))
        {
            return DAL.UserOrderHistoryLogServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere: linqWhere);
        }

        /// <summary>
        /// Same as the paged read above, but with several orderings. Each order expression is
        /// paired with a bool, in the way the single-order overload pairs linqOrder with isDesc.
        /// </summary>
        public static IList<UserOrderHistoryLog> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, object>>, bool> linqOrder, System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>>))
        {
            return DAL.UserOrderHistoryLogServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere: linqWhere);
        }

        /// <summary>
        /// Unpaged read limited by count, with an optional filter and a single ordering.
        /// </summary>
        public static IList<UserOrderHistoryLog> GetAllList(int count = 0, System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>>), System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, object>> linqOrder = default(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, object>>), bool isDesc = false)
        {
            return DAL.UserOrderHistoryLogServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        public static IList<UserOrderHistoryLog> GetAllList(int count, System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>> linqWhere, Dictionary<System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, object>>, bool> linqOrder)
        {
            return DAL.UserOrderHistoryLogServices.GetAllList(count, linqWhere, linqOrder);
        }
        #endregion

        #region 获取数量
        /// <summary>
        /// A null filter is passed through to the DAL unchanged.
        /// </summary>
        public static long GetCount(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>> linqWhere = default(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>>))
        {
            return DAL.UserOrderHistoryLogServices.GetCount(linqWhere);
        }
        #endregion

        #region 获取总和
        /// <summary>
        /// 获取总和
        /// </summary>
        /// <param name="proExpression"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static decimal GetSum(System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, decimal>> proExpression, System.Linq.Expressions.Expression<Func<UserOrderHistoryLog, bool>> linqWhere = null)
        {
            // proExpression selects the decimal value to add up across the rows that linqWhere
            // matches.
            return DAL.UserOrderHistoryLogServices.GetSum(proExpression, linqWhere);
        }
        #endregion
        #endregion
    }
}
