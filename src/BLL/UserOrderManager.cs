/*
 * Manages user orders: the admin order grid, a draft order held in a cookie during checkout,
 * creation of the stored order, and its later payment, shipping, receipt, rating, closing and
 * refunds. Most methods that change an existing order load it by ID and check its Status and
 * inputs in a fixed order. On the first failure they jump to a `complete` label with a coded
 * ResultModel; otherwise they persist through UserOrderServices and write a UserOrderHistoryLog
 * entry. VirtualOrder and GetCurrentUserOrder keep the draft in the "UserOrder" cookie and the
 * request's HttpContext items, and Creat clears it after inserting. Pay, ManagerRefund and Refund
 * read each other's 支付成功 and 退款成功 log entries, keyed by trade number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.CompilerServices;
using Lanravia.DAL;
using Lanravia.MySystemData;

namespace Lanravia.BLL
{
	/// <summary>
	/// Static-only manager with no instance members; its shared state is the three static fields
	/// below plus the request's cookies and HttpContext items.
	/// </summary>
	public class UserOrderManager
	{
        /// <summary>
        /// Used as the tag on every ResultModel, as the cache-key prefix in RemoveCache, and to
        /// build the grid data name ("UserOrderList") and the edit permission and URL
        /// ("UserOrderEdit").
        /// </summary>
        private static string Command = "UserOrder";
        /// <summary>
        /// Static lock taken by UpdateMarks, Pay, PreCreat and Comfirm, so their read-then-save of
        /// an order cannot interleave within this application domain; it does not coordinate with
        /// other processes or with the methods that do not lock, such as Ship or AdminClosed.
        /// </summary>
        private static object lockPayObj = new object();
        /// <summary>
        /// Separate static lock used only by Refund, so its duplicate-refund check and the 退款成功 log
        /// insert at its end run as one step per application domain; Refund does not take
        /// lockPayObj, so it can run alongside Pay.
        /// </summary>
        private static readonly object lockRefundObject = new object();

		#region 后台功能

		/// <summary>
		/// 获取管理后台列表功能
		/// </summary>
		/// <param name="webId"></param>
		/// <returns></returns>
		public static Lanravia.UIContextBase.FlexiGrid GetGrid(long webId)
        {
            var web = Lanravia.BLL.WebInfoManager.GetModelbyCacheId(webId);
            // Builds a paged grid bound to the "Shop_ApiManager" handler and the "UserOrderList"
            // name; columns, the row button and the search fields are appended below in display
            // order.
            var dom = Lanravia.UIContextBase.SimpleGrid("Shop_ApiManager", Command + "List").SetUsePager(true);

            // Each column pairs a header, a field name and a lambda that renders one UserOrder
            // into the cell. The user cell shows "ID(Email)" for members and just the Email for
            // guests (UserID 0), HTML-encoded. The price cell shows Price and, when it differs
            // from TotalPrice, the TotalPrice struck through in red; e.g. Price 90 with TotalPrice
            // 100 shows 90 then a crossed-out 100. The paid cell appends the refunded amount
            // whenever ReturnPrice is above 0.
            dom
            .AddGridColumn(new GridColumn("ID", "ID", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => m.ID), false, "left", 120))

            .AddGridColumn(new GridColumn("用户", "UserID", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => EncodingHelper.HtmlEncode(m.UserID > 0 ? (m.UserID.ToString() + "(" + m.Email + ")") : (m.Email))), false, "left", 200))
            .AddGridColumn(new GridColumn("数量", "ProductCount", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => (m.ProductCount)), false, "center", 80))
            .AddGridColumn(new GridColumn("总价", "Price", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => NumberHelper.ShowDecimal(m.Price) + (m.Price != m.TotalPrice ? ("&nbsp;&nbsp;<span style=\"text-decoration: line-through;color:red;\">" + NumberHelper.ShowDecimal(m.TotalPrice) + "</span>") : "")), false, "center", 100))
            .AddGridColumn(new GridColumn("实付款", "PayPrice", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => NumberHelper.ShowDecimal(m.PayPrice) + (m.ReturnPrice > 0 ? ("退款" + NumberHelper.ShowDecimal(m.ReturnPrice)) : "")), false, "center", 120))
            .AddGridColumn(new GridColumn("支付平台", "PayName", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => m.PayName), false, "center", 100))
            .AddGridColumn(new GridColumn("支付单号", "PayTradeNo", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => m.PayTradeNo), false, "center", 200))
            .AddGridColumn(new GridColumn("状态", "Status", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => m.Status.ToString()), false, "center", 80));
            // Creation time and IP are appended as two more columns after status; AddTime is
            // formatted through TimeHelper.FormatTime.
            dom.AddGridColumn(new GridColumn("创建时间", "addTime", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => TimeHelper.FormatTime(m.AddTime)), false, "center", 120)).AddGridColumn(new GridColumn("创建IP", "AddIp", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => (m.AddIp)), false, "center", 100));

            //按钮权限
            var identityInfo = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            // The view button is added only when an admin principal with a user model is present
            // and CheckMenus grants the "UserOrderEdit" menu, so admins without that right get a
            // grid with no row action.
            if (identityInfo != null && identityInfo.UserModel != null && AdminHelper.CheckMenus(identityInfo.UserModel, Command + "Edit").success)
            {
                // The button's URL template carries an {id} placeholder, and the row value
                // supplied for it is the order ID.
                dom.AddGridColumnButton(new GridColumnButton("Shop_Manager", Enum.GridColumnButtonType.Open, "查看", "View_ID", Lanravia.GridServiceFun.Creat<Models.UserOrder>(m => m.ID), "view", Command + "Edit?id={id}", "", false));
            }
            //搜索
            dom
            .AddGridSearch(new GridSearch(Enum.DoNetControl.TextBox, true, "OrderID", "订单号"))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.TextBox, true, "UserID", "会员ID"))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.TextBox, true, "Email", "Email"))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.SelectBox, true, "Status", "请选择状态", "", 0, GetStatus()))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.SelectBox, true, "HasReturn", "请选择纠纷状态", "", 0, GetHasReturnStatus()))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.Date, true, "MinTime", "创建时间", "", 100))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.Date, true, "MaxTime", "创建时间", "", 100));

            return dom;
        }
        public static Dictionary<string, string> GetHasReturnStatus()
        {
            // Keys are bool.ToString() results, "True" and "False", so the HasReturn search sends
            // one of those two strings.
            return new Dictionary<string, string>() { { true.ToString(), "纠纷处理中" }, { false.ToString(), "无纠纷/纠纷处理完成" } };
        }

        public static Dictionary<string, string> GetStatus()
        {
            // Builds the status filter options from UserOrderStatus through GetNameValueList on
            // one member; both key and value of each entry are the entry's Key, so the option text
            // and the submitted value are the same string.
            return Enum.UserOrderStatus.待支付.GetNameValueList().ToDictionary(x => x.Key, x => x.Key);
        }

        #endregion

        #region 缓存

        /// <summary>
        /// 清除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Passes the prefix "UserOrder_" to CacheHelper.RemoveStart; Creat calls this after a
            // successful insert.
            CacheHelper.RemoveStart(Command + "_");
        }

        #endregion

        #region 附加功能

        /// <summary>
        /// 订单备注
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="marks"></param>
        /// <returns></returns>
        public static ResultModel UpdateMarks(long userOrderId, string marks)
        {
            // The whole method, including the early exits through goto, runs inside lockPayObj, so
            // appending a remark cannot interleave with Pay, PreCreat or Comfirm reading and
            // saving the same order in this application domain.
            lock (lockPayObj)
            {
                //准备参数
                ResultModel rs = new ResultModel(Command);

                // Blank or whitespace-only remarks are rejected before the order is even loaded.
                if (string.IsNullOrWhiteSpace(marks))
                {
                    rs.Set(false, 2100, "请输入备注信息！");
                    goto complete;
                }
                //获取订单信息
                var model = GetModelbyId(userOrderId);
                if (model == null)
                {
                    rs.Set(false, 2101, "未找到该订单信息！");
                    goto complete;
                }
                // The first remark is stored as time stamp, time zone name, "<br /><br />", then
                // the encoded text; each later remark is appended after another "<br /><br />"
                // with its own stamp, so Marks grows into an HTML log. For example calls with "a"
                // then "b" give stamp1 zone, break, a, break, stamp2 zone, break, b. Only the text
                // is HTML-encoded; the stamp is not.
                if (string.IsNullOrWhiteSpace(model.Marks))
                    model.Marks = TimeHelper.Now.Lanravia_FormatTime() + TimeHelper.ChinaStandardTime.DisplayName + "<br /><br />" + marks.HtmlEncode();
                else
                    model.Marks += "<br /><br />" + (TimeHelper.Now.Lanravia_FormatTime()) + TimeHelper.ChinaStandardTime.DisplayName + "<br /><br />" + marks.HtmlEncode();
                // On success the full accumulated Marks string is returned as the result content,
                // so the caller has the whole log without reloading the order.
                if (UserOrderServices.Update(model))
                    rs.Set(true, 2102, "订单备注成功！", model.Marks);
                else rs.Set(false, 2103, "订单更新处理失败！");
                complete: return rs;
            }
        }

        /// <summary>
        /// 设置收货地址到客户端
        /// </summary>
        /// <param name="item"></param>
        private static void SetCookiesUserAddress(Models.UserAddress item)
        {
            // Stores the address as JSON in the "UserAddress" cookie, expiring one year from
            // server local time; Creat calls this when the submitted order asks to save the
            // address.
            CookieHelper.Set("UserAddress", item.ToJsonString(), DateTime.Now.AddYears(1));
        }

        /// <summary>
        /// 获取收获地址
        /// </summary>
        /// <returns></returns>
        private static Models.UserAddress GetCookiesUserAddress()
        {
            // A missing cookie becomes "" before StringToJson; VirtualOrder uses this cookie
            // address only when userId is 0 or below.
            return (CookieHelper.Get("UserAddress") ?? "").StringToJson<Models.UserAddress>();
        }

        #endregion

        #region 订单管理

        #region 基本函数

        /// <summary>
        /// 根据ID获取订单信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static Models.UserOrder GetModelbyId(long ID)
        {
            // Pass-through to UserOrderServices; the methods below that change an existing order
            // reload it through this call rather than trusting order fields sent by the caller.
            return UserOrderServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 采用分页返回数据
		/// 参数用Linq转为SQL后查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Models.UserOrder> GetAllList(int pageSize, int pageIndex, out long doCount, System.Linq.Expressions.Expression<Func<Models.UserOrder, object>> linqOrder = null, bool isDesc = false, System.Linq.Expressions.Expression<Func<Models.UserOrder, bool>> linqWhere = null)
        {
            // Forwards page size, page index, a single sort key and its direction, and a filter to
            // the generic data service; the total match count comes back through doCount.
            return MySystemDataServiceBase<Models.UserOrder>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 采用分页返回数据
		/// 参数用Linq转为SQL后查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Models.UserOrder> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<System.Linq.Expressions.Expression<Func<Models.UserOrder, object>>, bool> linqOrder, System.Linq.Expressions.Expression<Func<Models.UserOrder, bool>> linqWhere = null)
        {
            // Same paging as above but with several sort keys, each mapped to its own descending
            // flag.
            return MySystemDataServiceBase<Models.UserOrder>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 采用返回前多少个
		/// 参数用Linq转为SQL后查询
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<Models.UserOrder> GetAllList(int count = 0, System.Linq.Expressions.Expression<Func<Models.UserOrder, bool>> linqWhere = null, System.Linq.Expressions.Expression<Func<Models.UserOrder, object>> linqOrder = null, bool isDesc = false)
        {
            // Forwards a row limit, filter, single sort key and direction to the generic data
            // service.
            return MySystemDataServiceBase<Models.UserOrder>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 采用返回前多少个
		/// 参数用Linq转为SQL后查询
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<Models.UserOrder> GetAllList(int count, System.Linq.Expressions.Expression<Func<Models.UserOrder, bool>> linqWhere, Dictionary<System.Linq.Expressions.Expression<Func<Models.UserOrder, object>>, bool> linqOrder)
        {
            // Row-limited variant with several sort keys, each with its own descending flag.
            return MySystemDataServiceBase<Models.UserOrder>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 采用返回总数量
		/// 参数用Linq转为SQL后查询
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(System.Linq.Expressions.Expression<Func<Models.UserOrder, bool>> linqWhere = null)
        {
            // Counts matching orders; a null filter is passed through unchanged.
            return MySystemDataServiceBase<Models.UserOrder>.GetCount(linqWhere);
        }

        #endregion

        #region 录入

        /// <summary>
        /// 管理员 关闭订单
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="reason"></param>
        /// <param name="admin"></param>
        /// <returns></returns>
        public static ResultModel AdminClosed(long userOrderId, string reason, Models.PermissionsAdmin admin)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            // Admin close accepts any status except already closed or cancelled, unlike
            // SystemClosed and Closed, which accept only 待支付.
            if (model == null)
            {
                rs.Set(false, 7000, "未找到该订单信息！");
                goto complete;
            }
            // An order already 已关闭 or 已取消 reports success (7001), so a repeated close returns
            // success without another write or log entry.
            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 7001, "当前订单状态已改变！");
                goto complete;
            }

            // The 200 limit applies to the raw reason; CloseReason then stores the HTML-encoded
            // form.
            if ((reason ?? "").Length > 200)
            {
                rs.Set(false, 7005, "关闭理由请输入200字符以内！");
                goto complete;
            }

            // oldStatus is kept because Status is overwritten next and the branch below must
            // depend on the status before closing.
            var oldStatus = model.Status;
            model.LastTime = TimeHelper.Now;
            model.Status = Enum.UserOrderStatus.已关闭;
            model.CloseReason = (reason ?? "").HtmlEncode();
            bool isTrue = false;
            // Orders not yet shipped (待支付 or 待发货) are saved through UserOrderServices.Refund
            // together with their item rows; later statuses only get a plain Update of the order
            // row.
            if (oldStatus == Enum.UserOrderStatus.待支付 || oldStatus == Enum.UserOrderStatus.待发货)
            {
                var modelItemList = UserOrderItemManager.GetAllList(0, m => m.UserOrderID == model.ID);
                isTrue = UserOrderServices.Refund(model, modelItemList);
            }
            else
            {
                isTrue = UserOrderServices.Update(model);
            }

            // The history entry is written only after the save succeeds; a null admin is logged
            // with ID 0 and an empty name.
            if (isTrue)
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.管理员,
                    UserOrderID = model.ID,
                    ExecuteUserID = admin?.ID ?? 0,
                    UserName = admin?.UserName ?? "",
                    UserAction = Enum.UserOrderHistoryAction.关闭订单,
                    ConfigID = 0,
                    ConfigName = reason,
                    TradeNo = "",
                    Price = 0,
                    Comment = "关闭订单[ID:" + model.ID + "]" + reason.HtmlEncode()
                });
                rs.Set(true, 7003, "订单关闭成功！");
            }
            else rs.Set(false, 7004, "订单更新处理失败！");
            complete: return rs;
        }

        #endregion

        #region 基础信息

        /// <summary>
        /// 系统 关闭订单
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public static ResultModel SystemClosed(long userOrderId, string reason)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 8000, "未找到该订单信息！");
                goto complete;
            }
            // Unlike AdminClosed, only an unpaid order can be closed here: an already closed or
            // cancelled one still returns success (8001), while any other status fails with 8002
            // and the same message.
            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 8001, "当前订单状态已改变！");
                goto complete;
            }

            //只能关闭未付款的订单
            if (model.Status != Enum.UserOrderStatus.待支付)
            {
                rs.Set(false, 8002, "当前订单状态已改变！");
                goto complete;
            }

            if ((reason ?? "").Length > 200)
            {
                rs.Set(false, 8005, "关闭理由请输入200字符以内！");
                goto complete;
            }

            // Past the checks above oldStatus is 待支付, so the close is saved through
            // UserOrderServices.Refund with the order's items.
            var oldStatus = model.Status;
            model.LastTime = TimeHelper.Now;
            model.Status = Enum.UserOrderStatus.已关闭;
            model.CloseReason = (reason ?? "").HtmlEncode();
            bool isTrue = false;
            if (oldStatus == Enum.UserOrderStatus.待支付 || oldStatus == Enum.UserOrderStatus.待发货)
            {
                var modelItemList = UserOrderItemManager.GetAllList(0, m => m.UserOrderID == model.ID);
                isTrue = UserOrderServices.Refund(model, modelItemList);
            }
            else
            {
                isTrue = UserOrderServices.Update(model);
            }
            // The entry is typed 系统 with action 超时关闭 and no executing user; its comment text
            // describes a payment timeout whatever reason was passed in, while the reason itself
            // goes into ConfigName.
            if (isTrue)
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.系统,
                    UserOrderID = model.ID,
                    ExecuteUserID = 0,
                    UserName = "",
                    UserAction = Enum.UserOrderHistoryAction.超时关闭,
                    ConfigID = 0,
                    ConfigName = reason,
                    TradeNo = "",
                    Price = 0,
                    Comment = "订单[ID:" + model.ID + "]超时未支付自动关闭"
                });
                rs.Set(true, 8003, "订单关闭成功！");
            }
            else rs.Set(false, 8004, "订单更新处理失败！");
            complete: return rs;
        }

        #endregion

        #region 批量添加

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="list"></param>
        /// <param name="notes"></param>
        /// <returns></returns>
        public static ResultModel VirtualOrder(long userId, IList<Models.UserVirtualShopCart> list, string notes)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);
            // Builds a draft order from a direct-buy list without saving it to the database; the
            // only output besides the result is the cookie written by SetCookiesOrder. A null or
            // empty list returns at once with code 1000.
            if (list == null || list.Count == 0)
            {
                rs.Set(false, 1000, "获取信息失败！");
                return rs;
            }

            // Guests (userId 0 or below) are turned away only when the shop requires login to buy;
            // the login URL is passed as the result content.
            if (userId <= 0 && ShopConfigManager.GetConfigByCache().IsLoginBuy)
            {
                rs.Set(false, 2004700, "您还没有登录或已登录超时！", UserConfigHelper.LoginUrl, true);
                goto complete;
            }

            // For null notes notes?.Length is null and the comparison is false, so null notes pass
            // and are stored as "" later.
            if (notes?.Length > 200)
            {
                rs.Set(false, 1003, "备注超过了200字符！");
                goto complete;
            }

            //判断数量
            if (list.Where(x => x.number <= 0).Count() > 0)
            {
                // Any line with a quantity of zero or below rejects the whole list.
                rs.Set(false, 1006, "您选择的部分产品购买数量不正确！");
                goto complete;
            }

            // Loads every product referenced by the list in one query; a null result becomes an
            // empty list so the checks below can run.
            IEnumerable<long> proIDList = list.Select(x => x.ProductId);
            var prolist = ProductManager.GetAllList(0, m => proIDList.Contains(m.ID)) ?? new List<Models.Product>();
            // Two separate checks give the same 1001 message: first any loaded product that is
            // switched off, then any line whose product was not found at all, such as a deleted
            // ID.
            if (prolist?.Where(m => !m.Status)?.Count() > 0)
            {
                rs.Set(false, 1001, "您选择的部分产品已下架！");
                goto complete;
            }
            if (list.Where(x => prolist.FirstOrDefault(p => p.ID == x.ProductId) == null).Count() > 0)
            {
                rs.Set(false, 1001, "您选择的部分产品已下架！");
                goto complete;
            }

            // SKUs are matched on a composite string "<ProductId>_SKU_<Sku>", e.g. product 12 with
            // SKU "A1" gives "12_SKU_A1", so one Contains filter covers product and SKU together.
            IEnumerable<string> skuIDList = list.Select(x => x.ProductId + "_SKU_" + x.Sku);
            var skuList = ProductSkuManager.GetAllList(0, m => skuIDList.Contains(m.ProductId + "_SKU_" + m.Sku)) ?? new List<Models.ProductSku>();
            if (skuList?.Where(m => !m.Status)?.Count() > 0)
            {
                rs.Set(false, 1001, "您选择的部分产品已下架！");
                goto complete;
            }

            // Every line must have a SKU row with both the same ProductId and the same Sku; this
            // is what lets the FirstOrDefault in the stock check below always find a row.
            if (list.Where(x => skuList.FirstOrDefault(p => p.ProductId == x.ProductId && p.Sku == x.Sku) == null).Count() > 0)
            {
                rs.Set(false, 1001, "您选择的部分产品已下架！");
                goto complete;
            }

            // MaxShopNumber caps the quantity of each line, not the order total: with a cap of 5,
            // two lines of 4 pass while one line of 6 fails with 1002, as does any line above its
            // SKU's Stock.
            var maxNum = ShopConfigManager.GetConfigByCache().MaxShopNumber;
            if (list.Where(x => (x.number) > skuList.FirstOrDefault(p => p.ProductId == x.ProductId && p.Sku == x.Sku).Stock || ((x.number) > maxNum)).Count() > 0)
            {
                rs.Set(false, 1002, "您选择的部分产品库存不足或超过单次购买数量！");
                goto complete;
            }

            List<Models.UserOrderItem> items = new List<Models.UserOrderItem>();
            var now = TimeHelper.Now;
            // Each line is rebuilt from the loaded product and SKU rows, so price, market price,
            // titles and image come from the database, not from the incoming list.
            foreach (var cart in list)
            {
                Models.Product product = prolist.FirstOrDefault(m => m.ID == cart.ProductId);
                Models.ProductSku productSku = skuList.FirstOrDefault(m => m.ProductId == cart.ProductId && m.Sku == cart.Sku);

                // Status is Trash when the product or SKU is missing or disabled, otherwise Empty
                // when the SKU stock or the per-line cap is below the quantity, otherwise Have.
                Enum.ShopCartStatus status =
                    (product == null || !product.Status ||
                    productSku == null || !productSku.Status) ? Enum.ShopCartStatus.Trash :
                    (productSku.Stock < cart.number || maxNum < cart.number
                        ? Enum.ShopCartStatus.Empty : Enum.ShopCartStatus.Have);
                //购物车信息

                items.Add(new Models.UserOrderItem()
                {
                    image = productSku?.Image ?? product?.image ?? "",
                    Sku = productSku?.Sku ?? "",
                    addTime = now,
                    addIp = IPUrlHelper.GetIP(),
                    marketPrice = productSku?.MarketPrice ?? 0,
                    price = productSku?.Price ?? 0,
                    number = (cart.number) > 0 ? (cart.number) : 1,
                    ProductId = product?.ID ?? 0,
                    ProductTitle = product?.title,
                    title = productSku?.Title ?? "",
                    value = productSku?.Value ?? "",
                    status = status,
                    IsRate = false,
                    IsRateShow = false,
                    ProductRate = 0,
                    RateComment = "",
                    RateTime = now,
                });
            }

            // A SKU price of zero or below stops the draft with 1004.
            if (items.Where(m => m.price <= 0).Count() > 0)
            {
                rs.Set(false, 1004, "您选择的部分产品未找到价格！");
                goto complete;
            }

            //获取收货地址
            var userAddress = (userId > 0 ? UserAddressManager.GetDefaultbyUserId(userId) : GetCookiesUserAddress());

            //订单信息
            var userOrder = new Models.UserOrder()
            {
                AddIp = "",
                AddTime = now,
                HasReceived = false,
                ReceivingTime = now,
                UserID = userId,

                CountryID = userAddress?.CountryID ?? 0,
                ProvinceID = userAddress?.ProvinceID ?? 0,
                City = userAddress?.City ?? "",
                StreetAddress = userAddress?.StreetAddress ?? "",
                ZipCode = userAddress?.ZipCode ?? "",
                PhoneCode = (userAddress?.PhoneCode ?? "").Trim().Trim('+'),
                Phone = userAddress?.Phone ?? "",
                FirstName = userAddress?.FirstName ?? "",
                LastName = userAddress?.LastName ?? "",

                Notes = notes ?? "",

                Email = "",

                BillCountryID = 0,
                BillProvinceID = 0,
                BillCity = "",
                BillStreetAddress = "",
                BillPhoneCode = "",
                BillPhone = "",
                BillZipCode = "",
                PayTime = now,
                LastTime = now,
                ShipTime = now,
                Marks = "",
                HasReturn = false,
                ReturnPrice = 0,
                Subscribe = false,
                IsRate = false,
                SellerServiceRate = 0,
                LogisticsRate = 0,
                RateTime = now,
                Status = Enum.UserOrderStatus.待支付,
                PayConfigID = 0,
                PayName = "",
                PayTradeNo = "",
                SaveAddress = false,
                //订单信息
                ProductCount = items.Sum(m => m.number),//数量
                ProductPrice = items.Sum(m => m.price * m.number),//产品费用
                CurrencySymbol = ShopConfigManager.GetConfigByCache().CurrencySymbol,
                IsPay = false,
                PayPrice = 0,
                ShipPrice = 0,
                TotalPrice = items.Sum(m => m.price * m.number),//总价
                Price = items.Sum(m => m.price * m.number),//默认线上支付款
                IsShip = false,
                ShipChannel = "",
                CloseReason = "",
                ShipNo = "",
                IsBill = false,
                IsBillDifferent = false,
                UserOrderItemList = items,
            };

            //将下单产品放入Cookies
            SetCookiesOrder(userOrder);
            // The draft is priced without shipping: ProductPrice, TotalPrice and Price all equal
            // the sum of price×number, e.g. 2×10 + 1×5 gives 25 for each, and ShipPrice is 0;
            // GetCurrentUserOrder adds shipping once a country is set. The address is the member's
            // default address or, for guests, the saved cookie address, with PhoneCode stripped of
            // spaces and '+'.
            rs.Set(true, 1005, "操作成功！");
            complete: return rs;
        }


        #endregion

        #region 订单流程处理

        #region 用户订单页订单默认信息

        /// <summary>
        /// 设置下单产品到Cookies
        /// </summary>
        /// <param name="item">null=清除</param>
        private static void SetCookiesOrder(Models.UserOrder item)
        {
            // Writes the draft both to the one-year "UserOrder" cookie and to
            // HttpContext.Current.Items, so a GetCookiesOrder call later in the same request gets
            // this object without reading the cookie back; null clears both.
            if (item != null)
            {
                CookieHelper.Set("UserOrder", item.ToJsonString(), DateTime.Now.AddYears(1));
                HttpContext.Current.Items["UserOrderSession"] = item;
            }
            else
            {
                CookieHelper.Remove("UserOrder");
                HttpContext.Current.Items.Remove("UserOrderSession");
            }
        }

        /// <summary>
        /// 获取下单产品
        /// </summary>
        /// <returns></returns>
        private static Models.UserOrder GetCookiesOrder()
        {
            //是否存在Http上下文
            if (HttpContext.Current.Items["UserOrderSession"] != null)
            {
                //返回当前HTTP上下文中订单
                return ((Models.UserOrder)HttpContext.Current.Items["UserOrderSession"]);
            }
            else
            {
                //读取Cookie中的订单并写入HTTP上下文
                Models.UserOrder userOrder = (CookieHelper.Get("UserOrder") ?? "").StringToJson<Models.UserOrder>();

                // Caches the deserialised draft in the request items; when the cookie is absent
                // this stores null, so the next call in the same request reads the cookie again.
                // The cached object is shared, so changes made to it by GetCurrentUserOrder are
                // seen by later reads in the request.
                HttpContext.Current.Items["UserOrderSession"] = userOrder;
                return userOrder;
            }
        }

        /// <summary>
        /// 获取当前待下单的订单（存在cookie中若cookies在这之前标记了则附加相应内容）
        /// </summary>
        /// <param name="order">需要从此订单中检测cookie中的订单</param>
        /// <returns></returns>
        public static Models.UserOrder GetCurrentUserOrder(Models.UserOrder order = null)
        {
            // A caller-supplied order takes priority over the cookie draft; when it has lines, the
            // chosen object is modified in place and then written back to the cookie.
            Models.UserOrder currentOrder = order ?? GetCookiesOrder();

            //转换无库存或库存不足的商品
            if (currentOrder != null && currentOrder.UserOrderItemList != null && currentOrder.UserOrderItemList.Count > 0)
            {
                //产品
                IEnumerable<long> proIDList = currentOrder.UserOrderItemList.Select(x => x.ProductId);
                // Products and SKUs for all lines are loaded in two queries, using the same ID and
                // "<ProductId>_SKU_<Sku>" keys as VirtualOrder and Creat.
                var prolist = ProductManager.GetAllList(0, m => proIDList.Contains(m.ID)) ?? new List<Models.Product>();
                //规格
                IEnumerable<string> skuIDList = currentOrder.UserOrderItemList.Select(x => x.ProductId + "_SKU_" + x.Sku);
                var skuList = ProductSkuManager.GetAllList(0, m => skuIDList.Contains(m.ProductId + "_SKU_" + m.Sku)) ?? new List<Models.ProductSku>();
                //购买数量
                var maxNum = ShopConfigManager.GetConfigByCache().MaxShopNumber;

                var now = TimeHelper.Now;
                foreach (var cart in currentOrder.UserOrderItemList)
                {
                    // Quantities of zero or below are raised to 1 before the status check, so no
                    // line is priced or shipped with a zero quantity.
                    cart.number = (cart.number) > 0 ? (cart.number) : 1;

                    Models.Product product = prolist.FirstOrDefault(m => m.ID == cart.ProductId);
                    Models.ProductSku productSku = skuList.FirstOrDefault(m => m.ProductId == cart.ProductId && m.Sku == cart.Sku);

                    // Unlike Creat, lines are not rejected here: each is re-stamped with the
                    // current price, titles and image and marked Trash, Empty or Have. A line
                    // whose product no longer exists gets ProductId 0 and price 0.
                    Enum.ShopCartStatus status =
                        (product == null || !product.Status ||
                        productSku == null || !productSku.Status) ? Enum.ShopCartStatus.Trash :
                        (productSku.Stock < cart.number || maxNum < cart.number
                            ? Enum.ShopCartStatus.Empty : Enum.ShopCartStatus.Have);
                    //购物车信息
                    cart.image = productSku?.Image ?? product?.image ?? "";
                    cart.Sku = productSku?.Sku ?? "";
                    cart.addTime = now;
                    cart.addIp = IPUrlHelper.GetIP();
                    cart.marketPrice = productSku?.MarketPrice ?? 0;
                    cart.price = productSku?.Price ?? 0;
                    cart.ProductId = product?.ID ?? 0;
                    cart.ProductTitle = product?.title;
                    cart.title = productSku?.Title ?? "";
                    cart.value = productSku?.Value ?? "";
                    cart.status = status;
                    cart.IsRate = false;
                    cart.IsRateShow = false;
                    cart.ProductRate = 0;
                    cart.RateComment = "";
                    cart.RateTime = now;
                }



                //更新运费
                if (currentOrder.CountryID > 0)
                {
                    // Shipping is estimated from ("<ProductId>_Sku_<Sku>", quantity) pairs plus
                    // country and province, e.g. ("12_Sku_A1", 2); a negative estimate is clamped
                    // to 0 and clears ShipTips.
                    var rsShip = ShipTemplateManager.EstimateShip(
                        currentOrder.UserOrderItemList.Select(m => (m.ProductId + "_Sku_" + m.Sku, m.number)).ToList(),
                        currentOrder.CountryID, currentOrder.ProvinceID);
                    if (rsShip.success)
                    {
                        currentOrder.ShipPrice = rsShip.content < 0 ? 0 : rsShip.content;
                        currentOrder.ShipTips = "";
                    }
                    else
                    {
                        currentOrder.ShipPrice = 0;
                        // On a failed estimate shipping is 0 and ShipTips carries the message
                        // taken from the estimator's result.
                        currentOrder.ShipTips = rsShip.Set(2).showMessage;
                    }
                }
                else
                {
                    currentOrder.ShipPrice = 0;
                    // With no country chosen, shipping is 0 and a fixed English prompt is shown
                    // instead.
                    currentOrder.ShipTips = "Please select a region";
                }
                //重置内容
                currentOrder.ProductCount = currentOrder.UserOrderItemList.Sum(m => m.number);
                currentOrder.ProductPrice = currentOrder.UserOrderItemList.Sum(m => m.price * m.number);
                currentOrder.TotalPrice = currentOrder.ProductPrice + (currentOrder.ShipPrice < 0 ? 0 : currentOrder.ShipPrice);
                currentOrder.CurrencySymbol = ShopConfigManager.GetConfigByCache().CurrencySymbol;
                currentOrder.PayPrice = 0;
                currentOrder.Price = currentOrder.TotalPrice;
                // Billing flags follow the shop config: IsBill is forced off when billing is
                // disabled, and IsBillDifferent is forced off when the bill address must match the
                // shipping address.
                if (!ShopConfigManager.GetConfigByCache().IsBill)
                    currentOrder.IsBill = false;
                if (ShopConfigManager.GetConfigByCache().IsBillMustWithShip)
                    currentOrder.IsBillDifferent = false;

                //更新修改后的订单到Cookies
                SetCookiesOrder(currentOrder);
            }

            // Returned even when there is no draft or it has no lines, in which case it is
            // unchanged and may be null.
            return currentOrder;
        }

        #endregion

        #region 基础信息

        /// <summary>
        /// 获取创建订单的参数
        /// </summary>
        /// <param name="isUser"></param>
        /// <param name="countryId"></param>
        /// <param name="isBill"></param>
        /// <param name="isBillWithShip"></param>
        /// <param name="billCountryId"></param>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetCreatFormValidator(bool isUser, int countryId, bool isBill, bool isBillWithShip, int billCountryId)
        {
            // Builds the checkout form rules; Creat uses this builder both to validate the
            // submitted order and to decide which fields to copy onto the new order, so adding a
            // field here affects both.
            var form = UIContextBase.SimpleFormValidator("基本信息", Command + "GetCreatFormValidator").SetGroup("1");
            // Email is asked for only from guests; for members Creat takes the account email.
            if (!isUser)
            {
                form.AddFormValidatorItem(op => op.Creat<Models.UserOrder>("邮箱", m => m.Email).SetDefaultValue("").SetOnShow("请输入邮箱地址", "请输入邮箱地址", "请输入邮箱地址").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "100", "邮箱地址请输入1-100字符")).SetRegexValidator(new RegexValidator(Enum.RegexEnum.Email, "请输入正确的邮箱地址"))
                );
            }
            // Country must be at least 1 while province accepts 0; each province list is built
            // from the country ID passed in.
            form.AddFormValidatorItem(op => op.Creat<Models.UserOrder>("订阅资讯", m => m.Subscribe, Enum.DoNetControl.RadioBox).SetDefaultValue("").SetOnShow("订阅资讯|不订阅", "请选择是否订阅资讯", ""))//类型：单选框、下拉框、复选框
           .AddFormValidatorItem(6, op => op.Creat<Models.UserOrder>("国家/地区", m => m.CountryID, Enum.DoNetControl.SelectBox).SetDefaultValue("").SetParam(CountryManager.GetDictionaryToEn()).SetOnShow("请选择国家/地区", "请选择国家/地区", "请选择国家/地区").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", long.MaxValue.ToString(),"请选择国家/地区")))
           .AddFormValidatorItem(6, op => op.Creat<Models.UserOrder>("省/直辖市", m => m.ProvinceID, Enum.DoNetControl.ProvinceBox).SetDefaultValue("").SetParam(ProvinceManager.GetProvinceChosenList(countryId)).SetOnShow("请选择省/直辖市", "请选择省/直辖市").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "0", long.MaxValue.ToString(), "请选择省/直辖市")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("FirstName", m => m.FirstName).SetDefaultValue("").SetOnShow("请输入FirstName", "请输入FirstName", "请输入FirstName").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "50", "FirstName请输入1-50字符")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("LastName", m => m.LastName).SetDefaultValue("").SetOnShow("请输入LastName", "请输入LastName", "请输入LastName").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "50", "LastName请输入1-50字符")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("城市", m => m.City).SetDefaultValue("").SetOnShow("请输入城市", "请输入城市", "请输入城市").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "50", "城市请输入50字符以内")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("邮编", m => m.ZipCode).SetDefaultValue("").SetOnShow("请输入邮编", "请输入邮编", "请输入邮编").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "10", "邮编请输入10字符以内")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("详细地址", m => m.StreetAddress).SetDefaultValue("").SetOnShow("请输入详细地址", "请输入详细地址", "请输入详细地址").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "1000", "详细地址请输入1000字符以内")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("国际区号", m => m.PhoneCode).SetDefaultValue("").SetOnShow("请输入国际区号", "请输入国际区号", "请输入国际区号").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "10", "国际区号请输入1-10字符")))
           .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("联系电话", m => m.Phone).SetDefaultValue("").SetOnShow("请输入联系电话", "请输入联系电话", "请输入联系电话").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "20", "联系电话请输入1-20字符")));

            // Billing fields are added only when billing is on and the bill address may differ
            // from shipping; otherwise Creat fills the bill address from shipping.
            if (isBill && !isBillWithShip)
            {
                form.AddFormValidatorItem(6, op => op.Creat<Models.UserOrder>("Bill-国家/地区", m => m.BillCountryID, Enum.DoNetControl.SelectBox).SetDefaultValue("").SetParam(CountryManager.GetDictionaryToEn()).SetOnShow("请选择Bill-国家/地区", "请选择Bill-国家/地区", "请选择Bill-国家/地区").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", long.MaxValue.ToString(), "请选择Bill-国家/地区")))
                 .AddFormValidatorItem(6, op => op.Creat<Models.UserOrder>("Bill-省/直辖市", m => m.BillProvinceID, Enum.DoNetControl.ProvinceBox).SetDefaultValue("").SetParam(ProvinceManager.GetProvinceChosenList(billCountryId)).SetOnShow("请选择Bill-省/直辖市", "请选择Bill-省/直辖市").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "0", long.MaxValue.ToString(), "请选择Bill-省/直辖市")))
                 .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("Bill-城市", m => m.BillCity).SetDefaultValue("").SetOnShow("请输入Bill-城市", "请输入Bill-城市", "请输入Bill-城市").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "50", "Bill-城市请输入50字符以内")))
                 .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("Bill-邮编", m => m.BillZipCode).SetDefaultValue("").SetOnShow("请输入Bill-邮编", "请输入Bill-邮编", "请输入Bill-邮编").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "10", "Bill-邮编请输入10字符以内")))
                 .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("Bill-详细地址", m => m.BillStreetAddress).SetDefaultValue("").SetOnShow("请输入Bill-详细地址", "请输入Bill-详细地址", "请输入Bill-详细地址").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "1000", "Bill-详细地址请输入1000字符以内")))
                 .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("Bill-国际区号", m => m.BillPhoneCode).SetDefaultValue("").SetOnShow("请输入Bill-国际区号", "请输入Bill-国际区号", "请输入Bill-国际区号").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "10", "Bill-国际区号请输入1-10字符")))
                 .AddFormValidatorItem(op => op.Creat<Models.UserOrder>("Bill-联系电话", m => m.BillPhone).SetDefaultValue("").SetOnShow("请输入Bill-联系电话", "请输入Bill-联系电话", "请输入Bill-联系电话").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "1", "20", "Bill-联系电话请输入1-20字符")));
            }

            // Notes are optional, 0 to 200 characters, and are added in every form variant.
            form.AddFormValidatorItem(op => op.Creat<Models.UserOrder>("订单备注", m => m.Notes).SetDefaultValue("").SetOnShow("请输入订单备注", "请输入订单备注", "").SetInputValidator(new InputValidator(Enum.FormValidType.Null, "0", "200", "订单备注请输入200字符以内")));

            return form;
        }

        /// <summary>
        /// 创建订单
        /// </summary>
        /// <param name="user"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Creat(Models.MemberUsers user, Models.UserOrder model)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);
            // Creates the stored order from the checkout form; items, prices and shipping are
            // recomputed from the database, and only address, contact and option fields are taken
            // from model.
            if (model == null)
            {
                rs.Set(false, 2000, "您提交的参数丢失，请重试！");
                goto complete;
            }
            // Login is required when IsLoginBuy is set, and a member account whose Status is false
            // is treated as not logged in.
            if (ShopConfigManager.GetConfigByCache().IsLoginBuy && user == null)
            {
                rs.Set(false, 2001, "您需要登录才可以使用下单功能！");
                goto complete;
            }
            if (user != null && !user.Status)
            {
                rs.Set(false, 2001, "您需要登录才可以使用下单功能！");
                goto complete;
            }
            //防止没有下单产品
            if (model.UserOrderItemList == null || model.UserOrderItemList.Count == 0)
            {
                rs.Set(false, 2002, "未找到您购买的产品信息！");
                goto complete;
            }

            //得到当前是否允许账单
            bool configBill = ShopConfigManager.GetConfigByCache().IsBill;
            // isBillWithShip is passed as true when config forces the same address or when the
            // buyer did not choose a different bill address, which keeps the billing fields out of
            // validation in both cases.
            bool configBillWithShip = ShopConfigManager.GetConfigByCache().IsBillMustWithShip;
            //检测填入的表单
            rs = UserOrderManager.GetCreatFormValidator(user != null, model.CountryID, configBill && model.IsBill, configBillWithShip || !model.IsBillDifferent, model.BillCountryID).Check(model, false);
            // Check replaces rs; on success rs.Set(Command) re-tags the returned result with this
            // manager's Command before the later Set calls.
            if (!rs.success) goto complete;
            else rs.Set(Command);

            //判断数量
            if (model.UserOrderItemList.Where(x => x.number <= 0).Count() > 0)
            {
                // Same quantity, product and SKU checks as VirtualOrder, but each failure has its
                // own code from 2003 to 2008.
                rs.Set(false, 2003, "您选择的部分产品购买数量不正确！");
                goto complete;
            }
            IEnumerable<long> proIDList = model.UserOrderItemList.Select(x => x.ProductId);
            var prolist = ProductManager.GetAllList(0, m => proIDList.Contains(m.ID)) ?? new List<Models.Product>();
            if (prolist?.Where(m => !m.Status)?.Count() > 0)
            {
                rs.Set(false, 2004, "您选择的部分产品已下架！");
                goto complete;
            }
            if (model.UserOrderItemList.Where(x => prolist.FirstOrDefault(p => p.ID == x.ProductId) == null).Count() > 0)
            {
                rs.Set(false, 2005, "您选择的部分产品已下架！");
                goto complete;
            }

            IEnumerable<string> skuIDList = model.UserOrderItemList.Select(x => x.ProductId + "_SKU_" + x.Sku);
            var skuList = ProductSkuManager.GetAllList(0, m => skuIDList.Contains(m.ProductId + "_SKU_" + m.Sku)) ?? new List<Models.ProductSku>();
            if (skuList?.Where(m => !m.Status)?.Count() > 0)
            {
                rs.Set(false, 2006, "您选择的部分产品已下架！");
                goto complete;
            }

            if (model.UserOrderItemList.Where(x => skuList.FirstOrDefault(p => p.ProductId == x.ProductId && p.Sku == x.Sku) == null).Count() > 0)
            {
                rs.Set(false, 2007, "您选择的部分产品已下架！");
                goto complete;
            }
            var maxNum = ShopConfigManager.GetConfigByCache().MaxShopNumber;
            // Per-line cap and stock check; the SKU check above ensures FirstOrDefault finds a row
            // here.
            if (model.UserOrderItemList.Where(x => (x.number) > skuList.FirstOrDefault(p => p.ProductId == x.ProductId && p.Sku == x.Sku).Stock || ((x.number) > maxNum)).Count() > 0)
            {
                rs.Set(false, 2008, "您选择的部分产品库存不足或超过单次购买数量！");
                goto complete;
            }

            List<Models.UserOrderItem> items = new List<Models.UserOrderItem>();
            var now = TimeHelper.Now;
            // Lines are rebuilt from the database rows, so price, titles and image stored with the
            // order come from there; only ProductId, Sku and number come from the submitted lines.
            foreach (var cart in model.UserOrderItemList)
            {
                Models.Product product = prolist.FirstOrDefault(m => m.ID == cart.ProductId);
                Models.ProductSku productSku = skuList.FirstOrDefault(m => m.ProductId == cart.ProductId && m.Sku == cart.Sku);

                Enum.ShopCartStatus status =
                    (product == null || !product.Status ||
                    productSku == null || !productSku.Status) ? Enum.ShopCartStatus.Trash :
                    (productSku.Stock < cart.number || maxNum < cart.number
                        ? Enum.ShopCartStatus.Empty : Enum.ShopCartStatus.Have);
                //购物车信息

                items.Add(new Models.UserOrderItem()
                {
                    image = productSku?.Image ?? product?.image ?? "",
                    Sku = productSku?.Sku ?? "",
                    addTime = now,
                    addIp = IPUrlHelper.GetIP(),
                    marketPrice = productSku?.MarketPrice ?? 0,
                    price = productSku?.Price ?? 0,
                    number = cart.number > 0 ? cart.number : 1,
                    ProductId = product?.ID ?? 0,
                    ProductTitle = product?.title ?? "",
                    title = productSku?.Title ?? "",
                    value = productSku?.Value ?? "",
                    status = status,
                    IsRate = false,
                    IsRateShow = false,
                    ProductRate = 0,
                    RateComment = "",
                    RateTime = now,
                });
            }

            //添加需要进一步验证的内容
            if (items.Where(m => m.price <= 0).Count() > 0)
            {
                rs.Set(false, 2009, "您选择的部分产品未找到价格！");
                goto complete;//返回   
            }

            // Shipping needs a country; the estimate uses the submitted lines' ProductId, Sku and
            // quantity, and a failed estimate rejects the order as an unsupported region (2025).
            if (model.CountryID <= 0)
            {
                rs.Set(false, 2010, "请选择收货地区！");
                goto complete;//返回   
            }
            var retShip = ShipTemplateManager.EstimateShip(
                model.UserOrderItemList.Select(m => (m.ProductId + "_Sku_" + m.Sku, m.number)).ToList(),
                model.CountryID, model.ProvinceID);
            if (!retShip.success)
            {
                rs.Set(false, 2025, "不支持的收货地区！");
                goto complete;//返回   
            }
            rs.Set(Command);
            // A negative estimate is clamped to 0 as in GetCurrentUserOrder. The order built next
            // starts as 待支付 with PayTime set AutoClose minutes after now, and its address fields
            // and country and province IDs start empty so only values copied from the form
            // survive.
            var shipPrice = retShip.content < 0 ? 0 : retShip.content;

            //创建User对象
            var userOrder = new Models.UserOrder()
            {
                AddIp = IPUrlHelper.GetIP(),
                AddTime = now,
                HasReceived = false,
                ReceivingTime = now,
                UserID = user?.ID ?? 0,
                Email = user?.Email ?? model.Email ?? "",
                Subscribe = model.Subscribe,
                SaveAddress = user == null && model.SaveAddress,
                IsBill = configBill && model.IsBill,
                IsBillDifferent = configBill && model.IsBill && !configBillWithShip && model.IsBillDifferent,//代表未勾选
                CountryID =0, //重置为0 需要修改
                ProvinceID= 0, //重置为0 需要修改
                City = "",
                StreetAddress = "",
                ZipCode = "",
                PhoneCode = "",
                Phone = "",
                FirstName = "",
                LastName = "",
                BillCountryID = 0, //重置为0 需要修改
                BillProvinceID = 0, //重置为0 需要修改
                BillCity = "",
                BillStreetAddress = "",
                BillPhoneCode = "",
                BillPhone = "",
                BillZipCode = "",
                Notes = "",
                PayTime = now.AddMinutes(ShopConfigManager.GetConfigByCache().AutoClose),
                LastTime = now,
                ShipTime = now,
                Marks = "",
                HasReturn = false,
                ReturnPrice = 0,
                IsRate = false,
                SellerServiceRate = 0,
                LogisticsRate = 0,
                RateTime = now,
                Status = Enum.UserOrderStatus.待支付,
                PayConfigID = 0,
                PayName = "",
                PayTradeNo = "",
                //订单信息
                ProductCount = items.Sum(m => m.number),//数量
                ProductPrice = items.Sum(m => m.price * m.number),//产品费用
                CurrencySymbol = ShopConfigManager.GetConfigByCache().CurrencySymbol ?? "",
                IsPay = false,
                PayPrice = 0,
                ShipPrice = shipPrice,
                TotalPrice = items.Sum(m => m.price * m.number) + shipPrice,//总价
                Price = items.Sum(m => m.price * m.number) + shipPrice,//默认线上支付款
                                                                       //购物车信息                                                              
                UserOrderItemList = items,
                IsShip = false,
                ShipChannel = "",
                CloseReason = "",
                ShipNo = "",
                BillCountry = "",
                BillProvince = "",
                Country = "",
                Province = "",
                ShipTips = "",
            };
            // The new TotalPrice is products plus shipping from fresh data; if the submitted
            // TotalPrice differs, e.g. the form shows 33 but a SKU price rose so the server
            // computes 35, the order is refused with 2013 and nothing is inserted.
            if (model.TotalPrice != userOrder.TotalPrice)
            {
                rs.Set(false, 2013, "订单价格有所变动，请核对订单！");
                goto complete;
            }

            // Copies the form fields from model onto userOrder. The field set comes from a
            // validator built with configBillWithShip alone, so when billing is on and not forced
            // to match shipping, bill fields are copied; if IsBillDifferent is false they are then
            // replaced by the shipping address further down.
            UI.SetChangeValue(userOrder, model, UserOrderManager.GetCreatFormValidator(user != null, model.CountryID, configBill && model.IsBill, configBillWithShip, model.BillCountryID).GetFormValidatorItemArray());
            //修复
            userOrder.AddIp = userOrder.AddIp ?? "";
            // Every string is coalesced to "" after the copy so the insert receives no nulls;
            // PhoneCode and BillPhoneCode lose surrounding spaces and '+', e.g. " +1" becomes "1".
            userOrder.Email = userOrder.Email ?? "";
            userOrder.City = userOrder.City ?? "";
            userOrder.StreetAddress = userOrder.StreetAddress ?? "";
            userOrder.ZipCode = userOrder.ZipCode ?? "";
            userOrder.PhoneCode = (userOrder.PhoneCode ?? "").Trim().Trim('+');
            userOrder.Phone = userOrder.Phone ?? "";
            userOrder.FirstName = userOrder.FirstName ?? "";
            userOrder.LastName = userOrder.LastName ?? "";
            userOrder.BillCity = userOrder.BillCity ?? "";
            userOrder.BillStreetAddress = userOrder.BillStreetAddress ?? "";
            userOrder.BillPhoneCode = (userOrder.BillPhoneCode ?? "").Trim().Trim('+');
            userOrder.BillPhone = userOrder.BillPhone ?? "";
            userOrder.BillZipCode = userOrder.BillZipCode ?? "";
            userOrder.Notes = userOrder.Notes ?? "";
            userOrder.Marks = userOrder.Marks ?? "";
            userOrder.PayConfigID = 0;
            userOrder.PayName = userOrder.PayName ?? "";
            userOrder.PayTradeNo = userOrder.PayTradeNo ?? "";
            userOrder.BillCountry = userOrder.BillCountry ?? "";
            userOrder.BillProvince = userOrder.BillProvince ?? "";
            userOrder.Country = userOrder.Country ?? "";
            userOrder.Province = userOrder.Province ?? "";
            userOrder.CloseReason = userOrder.CloseReason ?? "";
            userOrder.IsShip = false;
            userOrder.ShipChannel = userOrder.ShipChannel ?? "";
            userOrder.ShipNo = userOrder.ShipNo ?? "";
            userOrder.ShipTips = userOrder.ShipTips ?? "";
            //地区
            userOrder.Country = CountryManager.GetDictionaryToEn().GetStringValue(userOrder.CountryID+"") ?? "";
            // Country and province names are stored next to their IDs, looked up in the English
            // country dictionary and in the chosen country's province dictionary; an ID that is
            // not found stores "".
            userOrder.Province = ProvinceManager.GetDictionaryTo(userOrder.CountryID).GetStringValue(userOrder.ProvinceID) ?? "";
            // For a billed order without a separate bill address, the bill fields are copied from
            // shipping before their names are looked up, so BillCountry and BillProvince describe
            // the bill IDs actually stored.
            if (userOrder.IsBill)
            {
                if (!userOrder.IsBillDifferent)
                {
                    userOrder.BillStreetAddress = userOrder.StreetAddress;
                    userOrder.BillCity = userOrder.City;
                    userOrder.BillCountryID = userOrder.CountryID;
                    userOrder.BillPhoneCode = userOrder.PhoneCode;
                    userOrder.BillPhone = userOrder.Phone;
                    userOrder.BillProvinceID = userOrder.ProvinceID;
                    userOrder.BillZipCode = userOrder.ZipCode;
                }
                userOrder.BillCountry = CountryManager.GetDictionaryToEn().GetStringValue(userOrder.BillCountryID + "") ?? "";
                userOrder.BillProvince = ProvinceManager.GetDictionaryTo(userOrder.BillCountryID).GetStringValue(userOrder.BillProvinceID) ?? "";
            }
            //insert
            userOrder.ID = UserOrderServices.Insert(userOrder);
            // An ID above 0 means the insert succeeded; only then does the method save the address
            // cookie, clear the cache, write the log, clear the draft cookie and send the
            // confirmation email, in that order.
            if (userOrder.ID > 0)
            {
                //记录收货地址
                if (model.SaveAddress)
                    SetCookiesUserAddress(new Models.UserAddress
                    {
                        CountryID = userOrder.CountryID,
                        ProvinceID = userOrder.ProvinceID,
                        City = userOrder.City,
                        StreetAddress = userOrder.StreetAddress,
                        ZipCode = userOrder.ZipCode,
                        PhoneCode = userOrder.PhoneCode,
                        Phone = userOrder.Phone,
                        FirstName = userOrder.FirstName,
                        LastName = userOrder.LastName,
                    });
                //清除缓存
                UserOrderManager.RemoveCache();
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.用户,
                    UserOrderID = userOrder.ID,
                    ExecuteUserID = user?.ID ?? 0,
                    UserName = user?.Email ?? userOrder.Email ?? "",
                    UserAction = Enum.UserOrderHistoryAction.创建订单,
                    ConfigID = 0,
                    ConfigName = "",
                    TradeNo = "",
                    Price = userOrder.TotalPrice,
                    Comment = "用户创建了订单[ID:" + userOrder.ID + "]"
                });


                //生成成功后清除Cookies记录
                SetCookiesOrder(null);
                //发送订单邮件
                EmailHelper.Send(EmailHelper.Option.CreatTemplateID, userOrder.Email, new Dictionary<string, string>()
                {
                    {  "{OrderID}",userOrder.ID+""},
                    {  "{Email}",userOrder.Email+""},
                    {  "{Price}",userOrder.Price+""},
                    {  "{Url}",Common.GetRootUrl()+UserConfigHelper.OrderDetailUrl(userOrder.ID,userOrder.Email)},
                });

                // The inserted order, carrying its new ID, is returned as the result content.
                rs.Set(true, 2011, "操作成功！", userOrder);
            }

            else rs.Set(false, 2012, "操作失败！");
        complete: return rs;
        }


        #endregion

        #region 会员中心功能


        /// <summary>
        /// 管理员发货
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="shipChannel"></param>
        /// <param name="shipNo"></param>
        /// <param name="admin"></param>
        /// <returns></returns>
        public static ResultModel Ship(long userOrderId, string shipChannel, string shipNo, Models.PermissionsAdmin admin)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 9000, "未找到该订单信息！");
                goto complete;
            }
            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 9001, "当前订单状态已改变！");
                goto complete;
            }

            // Only orders in 待发货 can ship; closed or cancelled ones return success 9001 without
            // change, and any other status fails with 9002.
            if (model.Status != Enum.UserOrderStatus.待发货)
            {
                rs.Set(false, 9002, "当前订单状态不可进行发货操作！");
                goto complete;
            }

            // Channel and number are limited to 50 raw characters each; the order stores them
            // HTML-encoded while the history entry keeps the raw values.
            if ((shipChannel ?? "").Length > 50)
            {
                rs.Set(false, 9005, "快递公司请输入50字符以内！");
                goto complete;
            }

            if ((shipNo ?? "").Length > 50)
            {
                rs.Set(false, 9006, "快递单号请输入50字符以内！");
                goto complete;
            }
            model.LastTime = TimeHelper.Now;
            model.IsShip = true;
            model.ShipTime = model.LastTime;
            model.Status = Enum.UserOrderStatus.待收货;
            model.ShipChannel = (shipChannel ?? "").HtmlEncode();
            model.ShipNo = (shipNo ?? "").HtmlEncode();
            // The automatic receipt date starts at shipment: with AutoReceiptDay 10, shipping at
            // time T sets ReceivingTime to T plus 10 days, and ExtendReceived can later push it
            // further.
            model.ReceivingTime = model.ShipTime.AddDays(ShopConfigManager.GetConfigByCache().AutoReceiptDay);

            if (UserOrderServices.Update(model))
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.管理员,
                    UserOrderID = model.ID,
                    ExecuteUserID = admin?.ID ?? 0,
                    UserName = admin?.UserName ?? "",
                    UserAction = Enum.UserOrderHistoryAction.发货,
                    ConfigID = 0,
                    ConfigName = shipChannel,
                    TradeNo = shipNo,
                    Price = 0,
                    Comment = "订单发货[ID:" + model.ID + "]" + (shipChannel + " " + shipNo).HtmlEncode()
                });

                // The shipping email is sent only after a successful update and carries the
                // encoded channel and number.
                EmailHelper.Send(EmailHelper.Option.ShipTemplateID, model.Email, new Dictionary<string, string>()
                {
                    {  "{OrderID}",model.ID+""},
                    {  "{Email}",model.Email+""},
                    {  "{Price}",model.Price+""},
                    {  "{ShipChannel}",model.ShipChannel+""},
                    {  "{ShipNo}",model.ShipNo+""},
                    {  "{Url}",Common.GetRootUrl()+UserConfigHelper.OrderDetailUrl(model.ID,model.Email)},
                });
                rs.Set(true, 9003, "订单发货操作成功！");
            }
            else rs.Set(false, 9004, "订单更新处理失败！");
        complete: return rs;
        }

        /// <summary>
        /// 用户主动取消订单
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="reason"></param>
        /// <param name="user"></param>
        /// <param name="keyText"></param>
        /// <returns></returns>
        public static ResultModel Closed(long userOrderId, string reason, Models.MemberUsers user, string keyText)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 6000, "未找到该订单信息！");
                goto complete;
            }
            //检测是否属于这个用户
            if ((model.UserID <= 0 || model.UserID != user?.ID) && !UserConfigHelper.CheckOrderDetail(model.ID, model.Email, keyText))
            {
                // Access is granted when the order belongs to the signed-in member (a positive
                // UserID equal to user.ID) or when CheckOrderDetail accepts the order ID, email
                // and keyText; a guest order with UserID 0 can pass only the second test.
                rs.Set(false, 6010, "这不是您的订单，您无权进行该操作！");
                goto complete;
            }

            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 6001, "当前订单状态已改变！");
                goto complete;
            }

            //只能关闭未付款的订单
            if (model.Status != Enum.UserOrderStatus.待支付)
            {
                // Buyers can cancel only unpaid orders; any status other than 待支付 fails with 6002.
                rs.Set(false, 6002, "当前订单状态已改变！");
                goto complete;
            }

            if ((reason ?? "").Length > 200)
            {
                rs.Set(false, 6005, "关闭理由请输入200字符以内！");
                goto complete;
            }

            model.LastTime = TimeHelper.Now;
            // A buyer cancel ends in 已取消 rather than 已关闭 and is always saved through
            // UserOrderServices.Refund together with the order's items.
            model.Status = Enum.UserOrderStatus.已取消;
            model.CloseReason = (reason ?? "").HtmlEncode();
            var modelItemList = UserOrderItemManager.GetAllList(0, m => m.UserOrderID == model.ID);
            if (UserOrderServices.Refund(model, modelItemList))
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.用户,
                    UserOrderID = model.ID,
                    ExecuteUserID = model.UserID,
                    UserName = model.Email ?? "",
                    UserAction = Enum.UserOrderHistoryAction.取消订单,
                    ConfigID = 0,
                    ConfigName = reason ?? "",
                    TradeNo = "",
                    Price = 0,
                    Comment = "取消订单[ID:" + model.ID + "]" + reason.HtmlEncode()
                });
                rs.Set(true, 6003, "订单取消成功！");
            }
            else rs.Set(false, 6004, "订单更新处理失败！");
        complete: return rs;
        }




        /// <summary>
        /// 用户延长确认收货
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="day"></param>
        /// <param name="admin"></param>
        /// <returns></returns>
        public static ResultModel ExtendReceived(long userOrderId, int day, Models.PermissionsAdmin admin)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 11000, "未找到该订单信息！");
                goto complete;
            }
            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 11001, "当前订单状态已改变！");
                goto complete;
            }

            if (model.Status != Enum.UserOrderStatus.待收货)
            {
                rs.Set(false, 11002, "当前订单状态不可进行延长收货操作！");
                goto complete;
            }

            // day must be from 1 to AutoReceiptDay on each call, but calls add up: with
            // AutoReceiptDay 10, two calls of 7 move ReceivingTime 14 days past its earlier value.
            if (day < 1 || day > ShopConfigManager.GetConfigByCache().AutoReceiptDay)
            {
                rs.Set(false, 11005, "请输入合适的延长收货时间！");
                goto complete;
            }

            model.LastTime = TimeHelper.Now;
            model.ReceivingTime = model.ReceivingTime.AddDays(day);


            if (UserOrderServices.Update(model))
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.管理员,
                    UserOrderID = model.ID,
                    ExecuteUserID = admin?.ID ?? 0,
                    UserName = admin?.UserName ?? "",
                    UserAction = Enum.UserOrderHistoryAction.延长收货,
                    ConfigID = 0,
                    ConfigName = "",
                    TradeNo = "",
                    Price = day,
                    Comment = "订单[ID:" + model.ID + "]延长确认收货时间(" + day + "天)"
                });
                // The history entry stores the number of extra days in its Price field.
                rs.Set(true, 11003, "订单延长收货时间操作成功！");
            }
            else rs.Set(false, 11004, "订单更新处理失败！");
        complete: return rs;
        }


        /// <summary>
        /// 买家在线上支付订单
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="payConfigId"></param>
        /// <param name="payName"></param>
        /// <param name="payTradeNo"></param>
        /// <param name="currencySymbol"></param>
        /// <param name="payPrice"></param>
        /// <returns></returns>
        public static ResultModel Pay(long userOrderId, long payConfigId, string payName, string payTradeNo, string currencySymbol, decimal payPrice)
        {
            // Holding lockPayObj means two payment notices for one order in this application
            // domain are handled one after the other, so the second finds the order already out of
            // 待支付.
            lock (lockPayObj)
            {

                //准备参数
                ResultModel rs = new ResultModel(Command);

                //获取订单信息
                var model = GetModelbyId(userOrderId);
                if (model == null)
                {
                    rs.Set(false, 3000, "未找到该订单信息！");
                    goto complete;
                }

                // If the order has left 待支付, the payment is still logged as 支付成功 with its trade
                // number and the call reports success 3001 without changing the order;
                // ManagerRefund finds such extra payments through these entries and refunds them
                // as 重复支付.
                if (model.Status != Enum.UserOrderStatus.待支付)
                {
                    //插入订单历史日志
                    UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                    {
                        UserOrderLogType =Enum.UserOrderLogType.用户,
                        UserOrderID = model.ID,
                        ExecuteUserID = model?.UserID ?? 0,
                        UserName = model.Email ?? "",
                        UserAction = Enum.UserOrderHistoryAction.支付成功,
                        ConfigID = payConfigId,
                        ConfigName = payName,
                        TradeNo = payTradeNo,
                        Price = payPrice,
                        Comment = string.Format("订单[ID:{0}]支付成功，支付交易号[{1}]", model.ID, payTradeNo)
                    });
                    rs.Set(true, 3001, "该订单状态已改变，无需重复支付！");
                    goto complete;
                }

                // Currency symbols are compared case-insensitively under the current culture.
                if (!model.CurrencySymbol.Equals(currencySymbol,StringComparison.CurrentCultureIgnoreCase))
                {
                    rs.Set(false, 3002, "支付的币种不同！");
                    goto complete;
                }

                // Underpayment is refused; overpayment is accepted and the actual amount is
                // stored, e.g. Price 33 paid with 35 sets PayPrice to 35.
                if (model.Price > payPrice)
                {
                    rs.Set(false, 3003, "支付的金额未达标！");
                    goto complete;
                }


                // Payment moves the order to 待发货 and replaces the PayTime value Creat set
                // (creation time plus AutoClose minutes) with the actual payment time.
                model.Status = Enum.UserOrderStatus.待发货;
                model.PayPrice = payPrice;
                model.IsPay = true;
                model.PayConfigID = payConfigId;
                model.PayName = payName;
                model.PayTradeNo = payTradeNo;
                model.PayTime = TimeHelper.Now;
                model.LastTime = TimeHelper.Now;

                if (UserOrderServices.Update(model))
                {
                    //插入订单历史日志
                    UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                    {
                        UserOrderLogType = Enum.UserOrderLogType.用户,
                        UserOrderID = model.ID,
                        ExecuteUserID = model?.UserID ?? 0,
                        UserName = model.Email ?? "",
                        UserAction = Enum.UserOrderHistoryAction.支付成功,
                        ConfigID = payConfigId,
                        ConfigName = payName,
                        TradeNo = payTradeNo,
                        Price = payPrice,
                        Comment = string.Format("订单[ID:{0}]支付成功，支付交易号[{1}]", model.ID, payTradeNo)
                    });

                    EmailHelper.Send(EmailHelper.Option.PayTemplateID, model.Email, new Dictionary<string, string>()
                        {
                            {  "{OrderID}",model.ID+""},
                            {  "{Email}",model.Email+""},
                            {  "{Price}",model.Price+""},
                            {  "{Url}",Common.GetRootUrl()+UserConfigHelper.OrderDetailUrl(model.ID,model.Email)},
                        });

                    rs.Set(true, 3004, "订单支付成功！");
                }
                else rs.Set(false, 3005, "订单更新处理失败！");
            complete: return rs;
            }
        }

        /// <summary>
        /// 预创建线上订单
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="payConfigId"></param>
        /// <param name="payName"></param>
        /// <param name="payTradeNo"></param>
        /// <param name="currencySymbol"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        public static ResultModel PreCreat(long userOrderId, long payConfigId, string payName, string payTradeNo, string currencySymbol, decimal price)
        {
            lock (lockPayObj)
            {
                //准备参数
                ResultModel rs = new ResultModel(Command);

                //获取订单信息
                var model = GetModelbyId(userOrderId);
                if (model == null)
                {
                    rs.Set(false, 3100, "未找到该订单信息！");
                    goto complete;
                }
                // Only records a 预生成支付 entry for the order with the payment config, trade number
                // and amount; status and amounts are untouched, and the result is whatever the log
                // insert returns.
                rs = UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.用户,
                    UserOrderID = model.ID,
                    ExecuteUserID = model?.UserID ?? 0,
                    UserName = model.Email ?? "",
                    UserAction = Enum.UserOrderHistoryAction.预生成支付,
                    ConfigID = payConfigId,
                    ConfigName = payName,
                    TradeNo = payTradeNo,
                    Price = price,
                    Comment = string.Format("订单[ID:{0}]提交支付，支付单号[{1}]", model.ID, payTradeNo)
                });
            complete: return rs;
            }
        }

        /// <summary>
        /// 买家在线下申请支付订单(线下情况下不会执行退款操作)
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="payConfigId"></param>
        /// <param name="payName"></param>
        /// <param name="payTradeNo"></param>
        /// <param name="currencySymbol"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        public static ResultModel Comfirm(long userOrderId, long payConfigId, string payName, string payTradeNo, string currencySymbol, decimal price)
        {
            lock (lockPayObj)
            {
                //准备参数
                ResultModel rs = new ResultModel(Command);

                //获取订单信息
                var model = GetModelbyId(userOrderId);
                if (model == null)
                {
                    rs.Set(false, 3100, "未找到该订单信息！");
                    goto complete;
                }
                // Like PreCreat this only logs, here a 买家确认 entry with the buyer's reference
                // number and amount; the order status is not changed.
                rs = UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.用户,
                    UserOrderID = model.ID,
                    ExecuteUserID = model?.UserID ?? 0,
                    UserName = model.Email ?? "",
                    UserAction = Enum.UserOrderHistoryAction.买家确认,
                    ConfigID = payConfigId,
                    ConfigName = payName,
                    TradeNo = payTradeNo,
                    Price = price,
                    Comment = string.Format("订单[ID:{0}]买家支付确认，确认单号[{1}]", model.ID, payTradeNo)
                });
            complete: return rs;
            }
        }

        /// <summary>
        /// 系统手动处理客户确认收货
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <returns></returns>
        public static ResultModel Received(long userOrderId)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 9000, "未找到该订单信息！");
                goto complete;
            }
            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 9001, "当前订单状态已改变！");
                goto complete;
            }

            // Both receipt methods require 待收货; this overload does no owner check and logs the
            // receipt as 系统.
            if (model.Status != Enum.UserOrderStatus.待收货)
            {
                rs.Set(false, 9002, "当前订单状态不可进行确认收货操作！");
                goto complete;
            }

            model.LastTime = TimeHelper.Now;
            model.HasReceived = true;
            model.ReceivingTime = model.LastTime;
            model.Status = Enum.UserOrderStatus.已完成;
            // When rating is enabled, RateTime is set RateDay days after receipt, e.g. RateDay 15
            // gives a date 15 days later; the buyer overload below does not set it.
            if (ShopConfigManager.GetConfigByCache().IsRate)
            {
                model.RateTime = model.LastTime.AddDays(ShopConfigManager.GetConfigByCache().RateDay);
            }

            if (UserOrderServices.Update(model))
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.系统,
                    UserOrderID = model.ID,
                    ExecuteUserID = 0,
                    UserName = "",
                    UserAction = Enum.UserOrderHistoryAction.确认收货,
                    ConfigID = 0,
                    ConfigName = "",
                    TradeNo = "",
                    Price = 0,
                    Comment = "订单[ID:" + model.ID + "]自动确认收货"
                });
                rs.Set(true, 9003, "订单确认收货操作成功！");
            }
            else rs.Set(false, 9004, "订单更新处理失败！");
        complete: return rs;
        }

        /// <summary>
        /// 用户确认收货
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="keyText"></param>
        /// <returns></returns>
        public static ResultModel Received(long userOrderId, Models.MemberUsers user, string keyText)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 10000, "未找到该订单信息！");
                goto complete;
            }
            //检测是否属于这个用户
            if ((model.UserID <= 0 || model.UserID != user?.ID) && !UserConfigHelper.CheckOrderDetail(model.ID, model.Email, keyText))
            {
                // Same ownership rule as Closed: the order's positive UserID must equal the
                // member's ID, or CheckOrderDetail must accept the ID, email and keyText.
                rs.Set(false, 10010, "这不是您的订单，您无权进行该操作！");
                goto complete;
            }

            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 10001, "当前订单状态已改变！");
                goto complete;
            }

            if (model.Status != Enum.UserOrderStatus.待收货)
            {
                rs.Set(false, 10002, "当前订单状态不可进行确认收货操作！");
                goto complete;
            }

            model.LastTime = TimeHelper.Now;
            model.HasReceived = true;
            model.ReceivingTime = model.LastTime;
            // ReceivingTime is overwritten with the actual receipt time; RatedOrder measures its
            // rating window from this value.
            model.Status = Enum.UserOrderStatus.已完成;

            if (UserOrderServices.Update(model))
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.用户,
                    UserOrderID = model.ID,
                    ExecuteUserID = model?.UserID ?? 0,
                    UserName = user?.Email ?? model.Email ?? "",
                    UserAction = Enum.UserOrderHistoryAction.确认收货,
                    ConfigID = 0,
                    ConfigName = "",
                    TradeNo = "",
                    Price = 0,
                    Comment = "订单[ID:" + model.ID + "]确认收货"
                });
                rs.Set(true, 10003, "订单确认收货操作成功！");
            }
            else rs.Set(false, 10004, "订单更新处理失败！");
        complete: return rs;
        }

        /// <summary>
        /// Callback that ManagerRefund invokes after logging a refund request, receiving the order,
        /// the payment config ID taken from the matching 支付成功 entry, the trade number and the
        /// amount; the caller supplies the step that acts on the request.
        /// </summary>
        public delegate void ManagerRefundAction(Models.UserOrder userOrder, long payConfigID, string tradeNo, decimal refundPrice);
        /// <summary>
        /// 后台管理员退款
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="refundPrice"></param>
        /// <param name="admin"></param>
        /// <returns></returns>
        public static ResultModel ManagerRefund(Models.PermissionsAdmin admin, long userOrderId, Enum.PayRefundReason reason, string tradeNo, decimal refundPrice, ManagerRefundAction action)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            if (model == null)
            {
                rs.Set(false, 40000, "未找到该订单信息！");
                goto complete;
            }
            // Refunds need a paid order; beyond IsPay the order status is not checked here.
            if (!model.IsPay)
            {
                rs.Set(false, 40002, "该订单还没有支付成功！");
                goto complete;
            }
            // The refund amount must be above 0.
            if (refundPrice <= 0)
            {
                rs.Set(false, 40007, "退款金额不可小于等于0！");
                goto complete;
            }

            // For the main payment (tradeNo equal to PayTradeNo) partial refunds add up against
            // PayPrice: with PayPrice 100 and ReturnPrice 30, a request of 70 passes and one of 80
            // fails with 40003.
            if ((model.PayTradeNo == tradeNo) && (model.PayPrice < (model.ReturnPrice + refundPrice)))
            {
                rs.Set(false, 40003, "总退款金额超出付款金额！");
                goto complete;
            }

            // Any other trade number is treated as a duplicate payment and must be refunded in one
            // request for exactly the order's PayPrice.
            if ((model.PayTradeNo != tradeNo) && (model.PayPrice != refundPrice))
            {
                rs.Set(false, 40008, "重复付款订单需一次性全部退款！");
                goto complete;
            }

            // The reason must agree with the trade number: 重复支付 only for a trade number other than
            // PayTradeNo, and any other reason only for PayTradeNo.
            if (reason== Enum.PayRefundReason.重复支付 && model.PayTradeNo == tradeNo)
            {
                rs.Set(false, 40010, "重复付款订单支付交易号不正确！");
                goto complete;
            }
            if (reason != Enum.PayRefundReason.重复支付 && model.PayTradeNo != tradeNo)
            {
                rs.Set(false, 40011, "非重复付款订单支付交易号不正确！");
                goto complete;
            }
            //获取该支付记录
            var list = UserOrderHistoryLogManager.GetAllList(1, m => m.UserOrderID == userOrderId && m.UserAction == Enum.UserOrderHistoryAction.支付成功 && m.TradeNo == tradeNo);
            // The trade number must appear in a 支付成功 entry for this order; Pay writes one for the
            // first payment and for each later one, and list[0] supplies the payment config ID and
            // name used below.
            if (list == null || list.Count == 0)
            {
                rs.Set(false, 40004, "该支付交易号并非当前订单支付！");
                goto complete;
            }
            //非本订单的交易单号
            if (model.PayTradeNo != tradeNo)
            {
                //判断是否已经有过退款操作
                if (UserOrderHistoryLogManager.GetCount(m => m.UserOrderID == userOrderId && m.UserAction == Enum.UserOrderHistoryAction.退款成功 && m.TradeNo == tradeNo) > 0)
                {
                    // A duplicate payment can be refunded only once: an existing 退款成功 entry with
                    // that trade number blocks a second request.
                    rs.Set(false, 40009, "该重复付款订单已经进行过退款！");
                    goto complete;
                }
            }
            //插入订单历史日志
            var modelHis = new Models.UserOrderHistoryLog()
            {
                UserOrderLogType = Enum.UserOrderLogType.管理员,
                UserOrderID = model.ID,
                ExecuteUserID = admin?.ID ?? 0,
                UserName = admin?.UserName ?? "",
                UserAction = Enum.UserOrderHistoryAction.申请退款,
                ConfigID = list[0].ConfigID,
                ConfigName = list[0].ConfigName,
                TradeNo = tradeNo,
                Price = refundPrice,
                Comment = string.Format("订单[ID:{0}][支付单号:{1}]进行退款,金额{2}{3},理由[{4}]", userOrderId, tradeNo, model.CurrencySymbol, refundPrice, reason.ToString())
            };
            // Only a 申请退款 request is logged here; ReturnPrice and the order status change later,
            // when Refund is called for the completed refund.
            rs = UserOrderHistoryLogManager.Insert(modelHis);
            rs.Set(Command);
            if (rs.success)
            {
                // The callback runs only after the request entry was stored; a null callback
                // leaves just the logged request.
                if (action != null) action(model, list[0].ConfigID, tradeNo, refundPrice);
                rs.Set(true, 40005, "订单退款申请提交成功！");
            }
            else rs.Set(false, 40006, "订单退款申请处理失败！");
        complete: return rs;
        }

        /// <summary>
        /// 用户评价订单
        /// </summary>
        /// <param name="userOrder"></param>
        /// <param name="user"></param>
        /// <param name="keyText"></param>
        /// <returns></returns>
        public static ResultModel RatedOrder(Models.UserOrder userOrder, Models.MemberUsers user, string keyText)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            // The submitted ratings are validated before the order is loaded: service and
            // logistics scores and each line's product score must be 1 to 5, and every line needs
            // a non-blank comment of at most 1000 characters.
            if (userOrder==null||userOrder.UserOrderItemList==null)
            {
                rs.Set(false, 12000, "参数错误！");
                goto complete;
            }

            //判断评分0-5
            if (userOrder.SellerServiceRate < 1 || userOrder.SellerServiceRate > 5)
            {
                rs.Set(false, 12001, "请选择正确的商家服务评分！");
                goto complete;
            }

            if (userOrder.LogisticsRate < 1 || userOrder.LogisticsRate > 5)
            {
                rs.Set(false, 12002, "请选择正确的售物流服务评分！");
                goto complete;
            }
            if (userOrder.UserOrderItemList.Count(x=>x.ProductRate<1||x.ProductRate>5)>0)
            {
                rs.Set(false, 12003, "请选择正确的产品质量评分！");
                goto complete;
            }

            if (userOrder.UserOrderItemList.Count(x => string.IsNullOrWhiteSpace(x.RateComment)) > 0)
            {
                rs.Set(false, 12004, "产品质量评价不能为空！");
                goto complete;
            }
            if (userOrder.UserOrderItemList.Count(x => (x.RateComment??"").Length> 1000) > 0)
            {
                rs.Set(false, 12014, "产品质量评价不能超过500字符！");
                goto complete;
            }

            // Rating must also be enabled in the shop config.
            if (!ShopConfigManager.GetConfigByCache().IsRate)
            {
                rs.Set(false, 12012, "当前不允许评价！");
                goto complete;
            }
            long maxRateImageCount = ShopConfigManager.GetConfigByCache().RateImageCount;
            // Images are a comma list per line and blank entries are ignored, so "a.jpg,,b.jpg"
            // counts as 2 against RateImageCount.
            if (userOrder.UserOrderItemList.Count(x => (x.RateImages ?? "").Split(',').Where(img => !string.IsNullOrWhiteSpace(img)).Count() > maxRateImageCount) > 0)
            {
                rs.Set(false, 12015, $"每个产品评价图片不能超过{maxRateImageCount}张！");
                goto complete;
            }
            // All distinct image paths across lines must be files uploaded by this member; if
            // fewer UserFiles rows match than there are distinct paths, the rating is refused with
            // 12016. With a null user the query matches no files, so any rating with images fails
            // here.
            var imgList = string.Join(",", userOrder.UserOrderItemList.Select(x => x.RateImages ?? "")).Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).Distinct();
            var fileList = imgList.Count() == 0 ? null : UserFilesManager.GetAllList(0, m => user != null && m.UserID == user.ID && imgList.Contains(m.FilePath));
            if (imgList.Count() > 0 && fileList?.Count < imgList.Count())
            {
                rs.Set(false, 12016, "您提交的产品评价图片非法，请重新上传!");
                goto complete;
            }
            //获取订单信息
            var model = GetModelbyId(userOrder.ID);
            if (model == null)
            {
                rs.Set(false, 12005, "未找到该订单信息！");
                goto complete;
            }
            //检测是否属于这个用户
            if ((model.UserID <= 0 || model.UserID != user?.ID) && !UserConfigHelper.CheckOrderDetail(model.ID, model.Email, keyText))
            {
                rs.Set(false, 12006, "这不是您的订单，您无权进行该操作！");
                goto complete;
            }

            //判断是否可以评价
            if (model.Status != Enum.UserOrderStatus.已完成 || model.IsRate)
            {
                // Only completed orders not yet rated can be rated, so a second submission fails
                // with 12008.
                rs.Set(false, 12008, "当前订单状态不可进行评价操作！");
                goto complete;
            }

            // A RateDay of 0 means no time limit; otherwise the window ends RateDay days after
            // ReceivingTime, e.g. received on day 1 with RateDay 15, a rating after day 16 fails
            // with 12013.
            if (ShopConfigManager.GetConfigByCache().RateDay!=0&&model.ReceivingTime.AddDays(ShopConfigManager.GetConfigByCache().RateDay) <TimeHelper.Now )
            {
                rs.Set(false, 12013, "已超过可评价时间！");
                goto complete;
            }

            var modelItemList = UserOrderItemManager.GetListbyOrderId(model.ID);
            if (modelItemList != null)
            {
                // The submitted lines must match the stored ones by ID: same count and every
                // stored ID present, which lets each stored line find its submission in the loop
                // below.
                if (modelItemList.Count != userOrder.UserOrderItemList.Count || modelItemList.Count(x => userOrder.UserOrderItemList.FirstOrDefault(m => m.ID == x.ID) == null) > 0)
                {
                    rs.Set(false, 12009, "有产品未选择评价！");
                    goto complete;
                }
            }
            model.LastTime = TimeHelper.Now;
            model.IsRate = true;
            model.RateTime = model.LastTime;
            model.SellerServiceRate = userOrder.SellerServiceRate;
            model.LogisticsRate = userOrder.LogisticsRate;
            var ip = IPUrlHelper.GetIP();
            if (modelItemList != null)
            {
                foreach (var item in modelItemList)
                {
                    var itemNew = userOrder.UserOrderItemList.FirstOrDefault(m => m.ID == item.ID);
                    item.IsRate = true;
                    item.IsRateShow = false;
                    // Stored RateImages is the submitted list with blank entries removed, joined
                    // again with commas.
                    item.RateImages = string.Join(",", (itemNew.RateImages ?? "").Split(',').Where(img => !string.IsNullOrWhiteSpace(img)));
                    item.ProductRate = itemNew.ProductRate;
                    item.RateComment = itemNew.RateComment ?? "";
                    item.RateTime = model.RateTime;
                    item.RateIp = ip;
                }
            }

            // Order, lines and the matched UserFiles rows are saved together through
            // UserOrderServices.Rate; fileList is null when no images were sent.
            if (UserOrderServices.Rate(model, modelItemList, fileList))
            {
                //插入订单历史日志
                UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                {
                    UserOrderLogType = Enum.UserOrderLogType.用户,
                    UserOrderID = model.ID,
                    ExecuteUserID = model?.UserID ?? 0,
                    UserName = model?.Email ?? "",
                    UserAction = Enum.UserOrderHistoryAction.评价订单,
                    ConfigID = 0,
                    ConfigName = "",
                    TradeNo = "",
                    Price = 0,
                    Comment = "订单[ID:" + model.ID + "]提交评价"
                });
                rs.Set(true, 12010, "订单提交评价操作成功！");
            }
            else rs.Set(false, 12011, "订单更新处理失败！");
        complete: return rs;
        }

        /// <summary>
        /// 订单退款
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="refundPrice"></param>
        /// <returns></returns>
        public static ResultModel Refund(long userOrderId, long payConfigID, string payTradeNo, string refundTradeNo, decimal refundPrice)
        {
            // Records a completed refund for one payment; the lock keeps the duplicate check at
            // the start and the 退款成功 insert at the end from interleaving between calls in this
            // application domain.
            lock (lockRefundObject)
            {
                //准备参数
                ResultModel rs = new ResultModel(Command);

                //获取订单信息
                var model = GetModelbyId(userOrderId);
                if (model == null)
                {
                    rs.Set(false, 4000, "未找到该订单信息！");
                    goto complete;
                }
                //判断是否已有退款记录
                var listLog = UserOrderHistoryLogManager.GetAllList(1, m => m.UserOrderID == userOrderId && m.UserAction == Enum.UserOrderHistoryAction.退款成功 && m.RefundTradeNo == refundTradeNo);
                // refundTradeNo identifies one refund: if a 退款成功 entry already carries it the call
                // fails with 4004 and nothing changes, so a repeated notice for the same refund is
                // applied once.
                if (listLog != null && listLog.Any())
                {
                    rs.Set(false, 4004, "该退款信息已经处理过了！");
                    goto complete;
                }

                //退款到支持相同的支付单号
                if (model.PayTradeNo == payTradeNo)
                {
                    model.HasReturn = true;
                    // ReturnPrice is rebuilt as this refund plus all earlier 退款成功 amounts logged
                    // for the same payment trade number; this refund's own entry is inserted only
                    // at the end, so it is counted once. E.g. earlier refunds of 30 and 20 plus 50
                    // now give 100.
                    model.ReturnPrice = refundPrice + (UserOrderHistoryLogManager.GetAllList(0, m => m.UserOrderID == userOrderId && m.UserAction == Enum.UserOrderHistoryAction.退款成功 && m.TradeNo == payTradeNo)?.Sum(m => m.Price) ?? 0);
                    model.LastTime = TimeHelper.Now;
                    //如果还未发货
                    if (model.Status == Enum.UserOrderStatus.待支付 || model.Status == Enum.UserOrderStatus.待发货)
                    {
                        //如果全额退款则关闭订单
                        if (model.ReturnPrice >= model.PayPrice)
                        {
                            // A full refund (ReturnPrice at least PayPrice) of an order still in
                            // 待支付 or 待发货 closes it through UserOrderServices.Refund with its
                            // items; e.g. PayPrice 100 with ReturnPrice 100 closes, while 60 keeps
                            // the status.
                            model.Status = Enum.UserOrderStatus.已关闭;
                            var modelItemList = UserOrderItemManager.GetAllList(0, m => m.UserOrderID == model.ID);
                            if (UserOrderServices.Refund(model, modelItemList))
                            {
                                //发送退款邮件
                                EmailHelper.Send(EmailHelper.Option.RefundTemplateID, model.Email, new Dictionary<string, string>()
                                {
                                    {  "{OrderID}",model.ID+""},
                                    {  "{Email}",model.Email+""},
                                    {  "{Price}",model.Price+""},
                                    {  "{Url}",Common.GetRootUrl()+UserConfigHelper.OrderDetailUrl(model.ID,model.Email)},
                                });

                                rs.Set(true, 4002, "订单退款成功！");
                            }
                            else rs.Set(false, 4003, "订单更新处理失败！");
                            goto complete;
                        }
                    }
                    // Partial refunds, and refunds of orders already past 待发货, only save the
                    // refund fields through RefundUpdate and keep the status.
                    if (UserOrderServices.RefundUpdate(model))
                    {
                        //发送退款邮件
                        EmailHelper.Send(EmailHelper.Option.RefundTemplateID, model.Email, new Dictionary<string, string>()
                        {
                            {  "{OrderID}",model.ID+""},
                            {  "{Email}",model.Email+""},
                            {  "{Price}",model.Price+""},
                            {  "{Url}",Common.GetRootUrl()+UserConfigHelper.OrderDetailUrl(model.ID,model.Email)},
                        });

                        rs.Set(true, 4002, "订单退款成功！");
                    }
                    else rs.Set(false, 4003, "订单更新处理失败！");
                }
                //多笔支付付款的退款(无需改变订单信息，只需要插入退款历史记录即可)
                else
                {
                    // A refund for any other trade number, meaning an extra payment, leaves the
                    // order untouched and only gets the history entry below.
                    rs.Set(true, 4002, "订单退款成功！");
                }
            // The 退款成功 entry is written on every successful path and carries both trade numbers;
            // later duplicate checks and ReturnPrice sums read it. A missing order fails earlier,
            // so model is set whenever this block runs.
            complete: if (rs.success)
                    {
                        //插入订单历史日志
                        UserOrderHistoryLogManager.Insert(new Models.UserOrderHistoryLog()
                        {
                            UserOrderLogType = Enum.UserOrderLogType.系统,
                            UserOrderID = model.ID,
                            ExecuteUserID = 0,
                            UserName = "",
                            UserAction = Enum.UserOrderHistoryAction.退款成功,
                            ConfigID = payConfigID,
                            ConfigName = model.PayName,
                            TradeNo = payTradeNo,
                            RefundTradeNo = refundTradeNo,
                            Price = refundPrice,
                            Comment = string.Format("订单[ID:{0}]成功退款,金额{1}{2},退款单号[{3}]", userOrderId, model.CurrencySymbol, refundPrice, refundTradeNo)
                        });
                    }
                return rs;
            }
        }

        /// <summary>
        /// 客户纠纷申请 或 纠纷处理结果
        /// </summary>
        /// <param name="userOrderId"></param>
        /// <param name="hasReturn"></param>
        /// <returns></returns>
        public static ResultModel Dispute(long userOrderId, bool hasReturn)
        {
            //准备参数
            ResultModel rs = new ResultModel(Command);

            //获取订单信息
            var model = GetModelbyId(userOrderId);
            // Sets the dispute flag HasReturn to the given value and writes no history entry; a
            // missing order (5000) and a closed or cancelled one (5001) both report success
            // without a write.
            if (model == null)
            {
                rs.Set(true, 5000, "未找到该订单信息！");
                goto complete;
            }
            if (model.Status == Enum.UserOrderStatus.已关闭 || model.Status == Enum.UserOrderStatus.已取消)
            {
                rs.Set(true, 5001, "当前订单状态已改变！");
                goto complete;
            }

            model.HasReturn = hasReturn;
            model.LastTime = TimeHelper.Now;

            if (UserOrderServices.Update(model)) rs.Set(true, 5002, "订单纠纷处理中！");
            else rs.Set(false, 5003, "订单更新处理失败！");
        complete: return rs;
        }


        #endregion

        #endregion

        #endregion
    }
}
