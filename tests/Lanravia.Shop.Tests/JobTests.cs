/*
 * Exercises the two background jobs and the channel-type save hook against a fresh test database,
 * and checks that the running site executes both jobs on its own. Each in-process test first calls
 * TestDb.Fresh and TestDb.Store. It then inserts orders directly through UserOrderServices with
 * PayTime or ReceivingTime set so that one order falls on each side of now.
 * ShopConfigManager.Update is called partway through a test to switch a job off, and the order
 * created after it must stay untouched. SiteJobTests instead points the test process at the site's
 * own database and polls until the site's scheduled jobs change the orders.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 定时任务（超时未付款关闭、超时确认收货）与栏目类型的订阅者
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Inserts an order for user 1 with one line of two units of SKU R1, in the given status
        /// and with the given times, and stores the returned key on ID so later lookups by ID work.
        /// </summary>
        static UserOrder Order(long productId, UserOrderStatus status, DateTime payTime, DateTime receivingTime)
        {
            var order = new UserOrder { UserID = 1, Email = "m@example.com", Status = status, PayTime = payTime, ReceivingTime = receivingTime, Price = 10, TotalPrice = 10,
                UserOrderItemList = new List<UserOrderItem> { new UserOrderItem { ProductId = productId, Sku = "R1", number = 2, price = 10 } } };
            order.ID = UserOrderServices.Insert(order);
            return order;
        }

        /// <summary>
        /// Reads the stock of SKU R1 from the first matching row of the store that TestDb.Store
        /// created.
        /// </summary>
        static long Stock() => ProductSkuServices.GetAllList(0, s => s.Sku == "R1")[0].Stock;

        [Fact]
        public void ClearUserOrderTask_ClosesOverdueUnpaidOrders()
        {
            TestDb.Fresh();
            var (_, product, _) = TestDb.Store();
            var due = Order(product.ID, UserOrderStatus.待支付, TimeHelper.Now.AddMinutes(-1), TimeHelper.Now);
            var later = Order(product.ID, UserOrderStatus.待支付, TimeHelper.Now.AddMinutes(30), TimeHelper.Now);
            // Each order holds two R1 units. The drop to 6 here and the rise to 8 after the job
            // closes one order show that closing returns exactly that order's units.
            Assert.Equal(6, Stock());

            var result = new ClearUserOrderTask().Execute();
            // The message counts only the overdue order; the one whose PayTime is thirty minutes
            // ahead is not counted.
            Assert.Equal("成功处理了1条超时未付款订单", result.Value);
            Assert.Equal(UserOrderStatus.已关闭, UserOrderServices.GetModelbyId(due.ID).Status);
            Assert.Equal(UserOrderStatus.待支付, UserOrderServices.GetModelbyId(later.ID).Status);
            Assert.Equal(8, Stock());
            // Closing by the job must also leave a history entry of type 超时关闭 on the closed order.
            Assert.Contains(UserOrderHistoryLogManager.GetAllList(0, l => l.UserOrderID == due.ID), l => l.UserAction == UserOrderHistoryAction.超时关闭);

            // 未支付关闭(分钟)为 0：不自动关闭
            ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 100, AutoClose = 0 });
            // This order is already a minute overdue, yet with AutoClose 0 the job reports 无可执行内容
            // and leaves it as 待支付.
            var kept = Order(product.ID, UserOrderStatus.待支付, TimeHelper.Now.AddMinutes(-1), TimeHelper.Now);
            Assert.Equal("无可执行内容", new ClearUserOrderTask().Execute().Value);
            Assert.Equal(UserOrderStatus.待支付, UserOrderServices.GetModelbyId(kept.ID).Status);
        }

        [Fact]
        public void ClearUserOrderReceivedTask_CompletesOverdueShippedOrders()
        {
            TestDb.Fresh();
            var (_, product, _) = TestDb.Store();
            // For this job ReceivingTime is the deadline: one minute past is completed, a day
            // ahead stays 待收货.
            var due = Order(product.ID, UserOrderStatus.待收货, TimeHelper.Now, TimeHelper.Now.AddMinutes(-1));
            var later = Order(product.ID, UserOrderStatus.待收货, TimeHelper.Now, TimeHelper.Now.AddDays(1));
            // Only Key is checked here, as the success flag of the returned pair.
            Assert.True(new ClearUserOrderReceivedTask().Execute().Key);
            Assert.Equal(UserOrderStatus.已完成, UserOrderServices.GetModelbyId(due.ID).Status);
            Assert.Equal(UserOrderStatus.待收货, UserOrderServices.GetModelbyId(later.ID).Status);

            // 自动收货(天)为 0：不自动确认
            ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 100, AutoReceiptDay = 0 });
            // With AutoReceiptDay 0, an order a minute past ReceivingTime must not be completed.
            var kept = Order(product.ID, UserOrderStatus.待收货, TimeHelper.Now, TimeHelper.Now.AddMinutes(-1));
            // The job's result is ignored; only the order's unchanged status is checked.
            new ClearUserOrderReceivedTask().Execute();
            Assert.Equal(UserOrderStatus.待收货, UserOrderServices.GetModelbyId(kept.ID).Status);
        }

        [Fact]
        public void SavingAChannelType_PublishesProductFieldsAndMenusOnlyForProductTypes()
        {
            TestDb.Fresh();
            // A site record is inserted first so both channel types can target its generated ID.
            var web = new WebInfo { status = true, CopyWebInfoId = 1 };
            MySystemDataServiceBase<WebInfo>.WriteContext.InsertEntity(web);
            // Only this type has IsSetProduct set, so only it should produce product fields and
            // menus when saved.
            var product = new WebInfoChannelType { Name = "鞋", ControllerName = "shop", ActionName = "product", IsSetProduct = true, TargetWebInfoId = web.ID };
            var plain = new WebInfoChannelType { Name = "新闻", ControllerName = "article", ActionName = "list", TargetWebInfoId = web.ID };
            Assert.True(WebInfoChannelTypeManager.Insert(product));
            Assert.True(WebInfoChannelTypeManager.Insert(plain));

            // The product fields stored for the type, in Pid order, must have the same names in
            // the same order as ProductConfigManager.GetConfigList returns for it.
            Assert.Equal(ProductConfigManager.GetConfigList(product.ID).Select(c => c.Name), ProductConfigServices.GetAllList(0, c => c.WebInfoChannelTypeId == product.ID, c => c.Pid).Select(c => c.Name));
            // The whole PermissionsMenu table must hold exactly these four keys, each suffixed
            // with the product type's ID, so the plain type adds no menus.
            Assert.Equal(new[] { "productlist_" + product.ID, "productedit_" + product.ID, "productadd_" + product.ID, "productdelete_" + product.ID },
                MySystemDataServiceBase<PermissionsMenu>.GetAllList(0, null, m => m.ID).Select(m => m.CheckKey));
            // The plain type gets no product fields at all.
            Assert.Equal(0, ProductConfigServices.GetCount(c => c.WebInfoChannelTypeId == plain.ID));
        }
    }

    /// <summary>
    /// 应用启动的定时任务在真实站点中自行执行
    /// </summary>
    [Collection("site")]
    public class SiteJobTests
    {
        readonly SiteFixture site;
        /// <summary>
        /// Switching to the site's database in the constructor lets the test read and write the
        /// rows the site's jobs act on.
        /// </summary>
        public SiteJobTests(SiteFixture site) { this.site = site; site.UseSiteDatabase(); }

        [Fact]
        public void StartedSite_RunsBothJobs()
        {
            // Channel 3 is the product channel in the site's seed data, per the storefront tests.
            var p = new Product { channelId = 3, title = "job", sortTime = TimeHelper.Now, ProductSkuList = new List<ProductSku> { new ProductSku { Sku = "JOB-1", Value = "v", Price = 1, Stock = 10 } } };
            p.ID = ProductServices.Insert(p);
            // Creates an order for member 1 with one JOB-1 unit, with PayTime and ReceivingTime
            // offset by the given minutes from now.
            UserOrder Make(UserOrderStatus status, int payMinutes, int receiveMinutes)
            {
                var o = new UserOrder { UserID = 1, Email = "member@example.com", Status = status, PayTime = TimeHelper.Now.AddMinutes(payMinutes), ReceivingTime = TimeHelper.Now.AddMinutes(receiveMinutes),
                    UserOrderItemList = new List<UserOrderItem> { new UserOrderItem { ProductId = p.ID, Sku = "JOB-1", number = 1, price = 1 } } };
                o.ID = UserOrderServices.Insert(o);
                return o;
            }
            // The unpaid order is a minute past PayTime and the shipped one a minute past
            // ReceivingTime, so each job has one order to act on.
            var unpaid = Make(UserOrderStatus.待支付, -1, 0);
            var shipped = Make(UserOrderStatus.待收货, 0, -1);
            // Polls up to 60 times at 500 ms, about 30 seconds, and stops early once neither order
            // is still in its starting status; SiteFixture sets the job interval to one second.
            for (int i = 0; i < 60 && (UserOrderServices.GetModelbyId(unpaid.ID).Status == UserOrderStatus.待支付 || UserOrderServices.GetModelbyId(shipped.ID).Status == UserOrderStatus.待收货); i++)
                Thread.Sleep(500);
            Assert.Equal(UserOrderStatus.已关闭, UserOrderServices.GetModelbyId(unpaid.ID).Status);
            Assert.Equal(UserOrderStatus.已完成, UserOrderServices.GetModelbyId(shipped.ID).Status);
        }
    }
}
