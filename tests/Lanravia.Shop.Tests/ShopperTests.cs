/*
 * Drives the shopper-facing managers in process: cart, checkout, payment, shipping, receipt,
 * rating, closing, refund, dispute and addresses. The constructor gives each test a fresh database
 * with the member, product and country from TestDb.Store. It also clears
 * HttpContext.Current.Items, where request-scoped data is kept. Checkout is the shared way into an
 * order: VirtualOrder builds a pending order for two R1 units, GetCurrentUserOrder reads it back,
 * and Creat checks the price and country before saving. Results are checked against the numeric
 * codes the managers return. Later steps in a test depend on the state that earlier steps left.
 */
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 购物车、下单、支付、发货、收货、评价、退款、纠纷、收货地址
    /// </summary>
    public class ShopperTests
    {
        readonly MemberUsers member;
        readonly Product product;
        /// <summary>
        /// countryId is the country TestDb.Store set up as deliverable; countryId + 1 is used as
        /// one that is not.
        /// </summary>
        readonly int countryId;

        public ShopperTests()
        {
            TestDb.Fresh();
            (member, product, countryId) = TestDb.Store();
            HttpContext.Current.Items.Clear(); // 不在网站请求中：请求内数据为当前线程的 Items
        }

        /// <summary>
        /// Returns the stock of the first SKU row whose code matches.
        /// </summary>
        static long Stock(string sku) => ProductSkuManager.GetAllList(0, s => s.Sku == sku)[0].Stock;

        [Fact]
        public void Cart_RulesAndGuestCookie()
        {
            // Adding the same SKU twice merges into one line: 2 then 1 gives a single line of 3.
            Assert.Equal(1003, ShopCartManager.Insert(member.ID, product.ID, "R1", 2).code);
            Assert.Equal(1003, ShopCartManager.Insert(member.ID, product.ID, "R1", 1).code);
            Assert.Equal(3, ShopCartManager.GetUserShopList(member.ID).Single().Number);
            // 101 is over the cart limit of 100 named in the message, so this add fails with code
            // 10000 and no line is added.
            var over = ShopCartManager.Insert(member.ID, product.ID, "B1", 101);
            Assert.Equal(10000, over.code);
            Assert.Equal("购物车加购数量不能大于100！", over.showMessage);

            var line = ShopCartManager.GetUserShopList(member.ID).Single();
            // Setting the line's quantity to 0 removes it; the ?? covers the list coming back null
            // once empty.
            ShopCartManager.Update(member.ID, line.ID, product.ID, "R1", 0);
            Assert.Empty(ShopCartManager.GetUserShopList(member.ID) ?? new List<ShopCart>());

            // 访客购物车不进数据库（存于 Cookie 与请求内数据），登录后转入数据库
            Assert.Equal(1003, ShopCartManager.Insert(0, product.ID, "B1", 2).code);
            Assert.Equal(2, ShopCartManager.GetUserShopList(0).Single().Number);
            // No ShopCart rows exist at all, so the guest line lives only outside the database.
            Assert.Empty(MySystemDataServiceBase<ShopCart>.GetAllList(0));
            // Converting moves the guest's B1 line to the member's rows and empties the guest
            // cart.
            Assert.True(ShopCartManager.ConvertCookiesToDatabase(member.ID));
            Assert.Equal("B1", MySystemDataServiceBase<ShopCart>.GetAllList(0, c => c.UserId == member.ID).Single().Sku);
            Assert.Empty(ShopCartManager.GetUserShopList(0));

            // After ProductManager.Status is called with false for the product, adding it returns
            // 1002 instead of 1003.
            ProductManager.Status(product.ID, 1, product.Channel?.WebInfoChannelTypeId ?? 1, false);
            Assert.Equal(1002, ShopCartManager.Insert(member.ID, product.ID, "R1", 1).code);
        }

        /// <summary>
        /// Runs the two-step checkout for two R1 units and fills a fixed Paris address. On failure
        /// it returns an unsaved UserOrder whose CloseReason holds "code:message", so a test can
        /// assert on one string; on success it returns the created order.
        /// </summary>
        UserOrder Checkout(int country, decimal total, bool guest = false)
        {
            // A guest checks out with a null user and user ID 0, and must supply an email.
            var user = guest ? null : member;
            Assert.Equal(1005, UserOrderManager.VirtualOrder(user?.ID ?? 0, new List<UserVirtualShopCart> { new UserVirtualShopCart { ProductId = product.ID, Sku = "R1", number = 2 } }, "note").code);
            var order = UserOrderManager.GetCurrentUserOrder();
            order.CountryID = country; order.FirstName = "Ann"; order.LastName = "Lee"; order.City = "Paris"; order.ZipCode = "75001";
            order.StreetAddress = "1 rue"; order.PhoneCode = "+33"; order.Phone = "123456";
            // TotalPrice is the total the shopper claims, which Creat compares with its own
            // calculation.
            order.TotalPrice = total;
            if (guest) order.Email = "guest@example.com";
            var r = UserOrderManager.Creat(user, order);
            return r.success ? (UserOrder)r.content : new UserOrder { CloseReason = r.code + ":" + r.showMessage };
        }

        [Fact]
        public void Order_CreatPayShipReceiveRate()
        {
            // A claimed total of 1 against the computed 26 gives 2013; the next call's claimed 26
            // is correct, but the country is not deliverable.
            Assert.Equal("2013:订单价格有所变动，请核对订单！", Checkout(countryId, 1).CloseReason);
            Assert.Equal("2025:不支持的收货地区！", Checkout(countryId + 1, 26).CloseReason);
            var order = Checkout(countryId, 26); // 2 × 10 + 运费 5 + 1
            Assert.True(order.ID > 0, order.CloseReason);
            // The created order takes its two R1 units from stock at creation, so 10 becomes 8.
            Assert.Equal(8, Stock("R1"));
            Assert.Equal(UserOrderStatus.待支付, UserOrderManager.GetModelbyId(order.ID).Status);
            Assert.Equal(UserOrderHistoryAction.创建订单, UserOrderHistoryLogManager.GetAllList(0, l => l.UserOrderID == order.ID).Single().UserAction);
            Assert.Single(UserOrderItemManager.GetListbyOrderId(order.ID));

            // Paying 25 against a total of 26 is refused with 3003; paying the exact 26 succeeds
            // and moves the order to 待发货.
            Assert.Equal(3003, UserOrderManager.Pay(order.ID, 1, "paypal", "T1", "USD", 25).code);
            Assert.True(UserOrderManager.Pay(order.ID, 1, "paypal", "T1", "USD", 26).success);
            Assert.Equal(UserOrderStatus.待发货, UserOrderManager.GetModelbyId(order.ID).Status);

            var admin = new PermissionsAdmin { ID = 1, UserName = "admin", Name = "Admin" };
            Assert.Equal(9003, UserOrderManager.Ship(order.ID, "DHL", "123", admin).code);
            var shipped = UserOrderManager.GetModelbyId(order.ID);
            Assert.Equal(UserOrderStatus.待收货, shipped.Status);
            // Shipping sets ReceivingTime seven days after ShipTime, compared to within one
            // second.
            Assert.Equal(shipped.ShipTime.AddDays(7), shipped.ReceivingTime, TimeSpan.FromSeconds(1));
            // Extending by 8 days is refused with 11005, while 3 days is accepted and adds exactly
            // 3 days to the ReceivingTime read after shipping.
            Assert.Equal(11005, UserOrderManager.ExtendReceived(order.ID, 8, admin).code);
            Assert.Equal(11003, UserOrderManager.ExtendReceived(order.ID, 3, admin).code);
            Assert.Equal(shipped.ReceivingTime.AddDays(3), UserOrderManager.GetModelbyId(order.ID).ReceivingTime, TimeSpan.FromSeconds(1));

            // 发货邮件写入取件目录
            var mail = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Mail"), "*.eml")
                .Select(File.ReadAllText).Where(t => t.Contains("shipped")).ToList();
            // Only mail files that mention shipped are kept, and one of them must carry the
            // member's address and the carrier name.
            Assert.Contains(mail, t => t.Contains("m@example.com") && t.Contains("DHL"));

            // A signed-in member confirms receipt with no keyText, which completes the order.
            Assert.True(UserOrderManager.Received(order.ID, member, "").success);
            Assert.Equal(UserOrderStatus.已完成, UserOrderManager.GetModelbyId(order.ID).Status);

            var rating = UserOrderManager.GetModelbyId(order.ID);
            // The items are loaded onto the reloaded order because RatedOrder is given the rates
            // per item as well as per order.
            rating.UserOrderItemList = UserOrderItemManager.GetListbyOrderId(order.ID).ToList();
            rating.SellerServiceRate = 6; rating.LogisticsRate = 5;
            rating.UserOrderItemList.ForEach(i => { i.ProductRate = 5; i.RateComment = "good"; });
            Assert.Equal(12001, UserOrderManager.RatedOrder(rating, member, "").code);
        }

        [Fact]
        public void GuestOrder_ShopperActionsNeedItsKeyText()
        {
            // 访客订单（UserID 为 0）：取消、确认收货、评价都凭订单的 keyText
            var order = Checkout(countryId, 26, true);
            // A guest order is stored with UserID 0, so the shopper actions below can only be
            // authorised by its key.
            Assert.Equal(0, order.UserID);
            var url = UserConfigHelper.OrderDetailUrl(order.ID, order.Email);
            // The key is everything after "keyText=" in the detail URL; the + 8 skips the length
            // of that marker.
            var key = url.Substring(url.IndexOf("keyText=") + 8);
            // Closing without the key is refused with 6010, both with no user and with an
            // unrelated member, and the order stays 待支付.
            Assert.Equal(6010, UserOrderManager.Closed(order.ID, "", null, "").code);
            Assert.Equal(6010, UserOrderManager.Closed(order.ID, "", member, "").code);
            Assert.Equal(UserOrderStatus.待支付, UserOrderManager.GetModelbyId(order.ID).Status);

            UserOrderManager.Pay(order.ID, 1, "paypal", "G1", "USD", 26);
            UserOrderManager.Ship(order.ID, "DHL", "1", new PermissionsAdmin { ID = 1, UserName = "admin" });
            // After payment and shipping, receipt without the key gives 10010 and receipt with it
            // succeeds.
            Assert.Equal(10010, UserOrderManager.Received(order.ID, null, "").code);
            Assert.True(UserOrderManager.Received(order.ID, null, key).success);

            var rating = UserOrderManager.GetModelbyId(order.ID);
            rating.UserOrderItemList = UserOrderItemManager.GetListbyOrderId(order.ID).ToList();
            rating.SellerServiceRate = 5; rating.LogisticsRate = 5;
            rating.UserOrderItemList.ForEach(i => { i.ProductRate = 5; i.RateComment = "good"; });
            // A wrong key gives 12006 and the right key 12010.
            Assert.Equal(12006, UserOrderManager.RatedOrder(rating, null, "wrong").code);
            Assert.Equal(12010, UserOrderManager.RatedOrder(rating, null, key).code);
        }

        [Fact]
        public void Order_ShopperCloseRestoresStock_RefundAndDispute()
        {
            var order = Checkout(countryId, 26);
            Assert.Equal(8, Stock("R1"));
            // A shopper closing an unpaid order sets it to 已取消 and puts its two units back, so
            // stock returns from 8 to 10.
            Assert.True(UserOrderManager.Closed(order.ID, "changed mind", member, "").success);
            Assert.Equal(UserOrderStatus.已取消, UserOrderManager.GetModelbyId(order.ID).Status);
            Assert.Equal(10, Stock("R1"));

            var paid = Checkout(countryId, 26);
            UserOrderManager.Pay(paid.ID, 1, "paypal", "T9", "USD", 26);
            var mailDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Mail");
            // A snapshot of the mail files taken before the refund, so that only files written by
            // it are searched.
            var before = Directory.GetFiles(mailDir, "*.eml");
            // A refund of 6 sets HasReturn and ReturnPrice; repeating the same refund is refused
            // with 4004.
            Assert.True(UserOrderManager.Refund(paid.ID, 1, "T9", "R-1", 6).success);
            var refunded = UserOrderManager.GetModelbyId(paid.ID);
            Assert.True(refunded.HasReturn);
            Assert.Equal(6, refunded.ReturnPrice);
            Assert.Equal(4004, UserOrderManager.Refund(paid.ID, 1, "T9", "R-1", 6).code);
            // 退款邮件：模板中的 {Price} 为订单金额
            var mail = Directory.GetFiles(mailDir, "*.eml").Except(before).Select(File.ReadAllText);
            Assert.Contains(mail, t => t.Contains("refunded") && t.Contains("order amount " + refunded.Price));

            // A dispute call with false returns 5002 and clears the HasReturn flag that the refund
            // set.
            Assert.Equal(5002, UserOrderManager.Dispute(paid.ID, false).code);
            Assert.False(UserOrderManager.GetModelbyId(paid.ID).HasReturn);
        }

        [Fact]
        public void Address_LimitAndOwnership()
        {
            // Builds a complete address for the given user ID in the shippable country.
            UserAddress Address(long userId) => new UserAddress { UserID = userId, AsName = "home", FirstName = "Ann", LastName = "Lee", PhoneCode = "33", Phone = "1", CountryID = countryId, City = "Paris", StreetAddress = "1 rue", ZipCode = "75001" };
            // Two adds succeed with 1002 and the third is refused with 1101, and each success
            // writes one non-edit history row, hence the count of 2.
            Assert.Equal(1002, UserAddressManager.AddAddress(Address(member.ID)).code);
            Assert.Equal(1002, UserAddressManager.AddAddress(Address(member.ID)).code);
            Assert.Equal(1101, UserAddressManager.AddAddress(Address(member.ID)).code);
            Assert.Equal(2, MySystemDataServiceBase<UserAddressHistory>.GetCount(h => h.UserID == member.ID && !h.IsEdit));

            var other = new MemberUsers { UserName = "other", Email = "o@example.com" };
            MySystemDataServiceBase<MemberUsers>.WriteContext.InsertEntity(other);
            var mine = UserAddressManager.GetListbyLid(member.ID)[0];
            // The copy reuses the member's address ID but names another user, and the update is
            // refused with 2002.
            var stolen = Address(other.ID);
            stolen.ID = mine.ID;
            Assert.Equal(2002, UserAddressManager.UpdateAddress(stolen).code);

            // 收货地址数量为 0：不限
            ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 100, MaxAddress = 0 });
            // With MaxAddress 0 the same third add that was refused above now succeeds.
            Assert.Equal(1002, UserAddressManager.AddAddress(Address(member.ID)).code);
        }
    }
}
