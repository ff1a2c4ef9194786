/*
 * Tests the data services and MySystemDataServiceBase directly on the SQLite database that
 * TestDb.Fresh resets before each test. They cover insert, read, update and delete, paging with
 * several sort keys, filters across navigation properties, cascade delete, and the order insert
 * that writes items, stock, sales and cart changes as one batch.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 数据层：经第一版的数据服务读写 SQLite
    /// </summary>
    public class DataLayerTests
    {
        public DataLayerTests() { TestDb.Fresh(); }

        /// <summary>
        /// Inserts at once through ProductServices, saving the SKUs as children; each SKU's Value
        /// and Title equal its code.
        /// </summary>
        static Product NewProduct(long channelId, string title, params (string sku, long stock)[] skus)
        {
            var p = new Product { channelId = channelId, title = title, ProductSkuList = new List<ProductSku>() };
            foreach (var s in skus)
                p.ProductSkuList.Add(new ProductSku { Sku = s.sku, Value = s.sku, Title = s.sku, Price = 9.99m, Stock = s.stock });
            p.ID = ProductServices.Insert(p);
            return p;
        }

        [Fact]
        public void Service_InsertGetUpdateDelete()
        {
            var id = UserAddressHistoryServices.Insert(new UserAddressHistory { UserID = 7, FirstName = "Ann", City = "Paris", CountryID = 3 });
            Assert.True(id > 0);

            var m = UserAddressHistoryServices.GetModelbyId(id);
            Assert.Equal("Ann", m.FirstName);
            Assert.Equal(3, m.CountryID);

            m.City = "Lyon";
            Assert.True(UserAddressHistoryServices.Update(m));
            Assert.Equal("Lyon", UserAddressHistoryServices.GetModelbyId(id).City);

            m.City = new string('x', 51); // 超过映射长度 50
            // A value too long for the mapping makes Update return false instead of throwing.
            Assert.False(UserAddressHistoryServices.Update(m));

            Assert.True(UserAddressHistoryServices.DeletebyId(id));
            Assert.Null(UserAddressHistoryServices.GetModelbyId(id));
            // Deleting an id that is already gone returns false.
            Assert.False(UserAddressHistoryServices.DeletebyId(id));
        }

        [Fact]
        public void GetAllList_PagesAndOrdersBySeveralKeys()
        {
            foreach (var (user, city) in new[] { (1L, "b"), (2L, "a"), (1L, "a"), (2L, "c"), (1L, "c") })
                UserAddressHistoryServices.Insert(new UserAddressHistory { UserID = user, City = city });

            // true sorts descending and false ascending. Worked case: with "b" filtered out, the
            // rows 1a, 2a, 2c and 1c sort to 2a, 2c, 1a, 1c.
            var order = new Dictionary<Expression<Func<UserAddressHistory, object>>, bool> { { m => m.UserID, true }, { m => m.City, false } };
            // The first argument is the page size and the second the page number; count gets the
            // filtered total.
            var page1 = MySystemDataServiceBase<UserAddressHistory>.GetAllList(2, 1, out long count, order, m => m.City != "b");
            var page2 = MySystemDataServiceBase<UserAddressHistory>.GetAllList(2, 2, out count, order, m => m.City != "b");

            Assert.Equal(4, count);
            Assert.Equal(new[] { "2a", "2c" }, page1.Select(m => m.UserID + m.City));
            Assert.Equal(new[] { "1a", "1c" }, page2.Select(m => m.UserID + m.City));
            // GetCount with no filter counts all five rows, the "b" row included.
            Assert.Equal(5, MySystemDataServiceBase<UserAddressHistory>.GetCount());
        }

        [Fact]
        public void NavigationFilterAndInclude()
        {
            var web1 = TestDb.Channel(1);
            var web2 = TestDb.Channel(2);
            var p1 = NewProduct(web1.ID, "one", ("A1", 5), ("A2", 5));
            NewProduct(web2.ID, "two", ("B1", 5));

            // The filter goes through Product and Channel to WebInfoId.
            var skus = ProductSkuServices.GetAllList(0, li => li.Product.Channel.WebInfoId == 1);
            Assert.Equal(new[] { "A1", "A2" }, skus.Select(s => s.Sku).OrderBy(s => s));
            // The SKU's Product is loaded along with it.
            Assert.Equal("one", skus[0].Product.title);

            var product = ProductServices.GetModelbyId(p1.ID);
            Assert.Equal(2, product.ProductSkuList.Count);
            Assert.All(product.ProductSkuList, s => Assert.Equal(p1.ID, s.ProductId));
            Assert.Equal(1, product.Channel.WebInfoId);

            // 级联删除商品的 SKU
            Assert.True(ProductServices.DeletebyId(p1.ID));
            // Deleting the product also removed its SKUs.
            Assert.Equal(0, ProductSkuServices.GetCount(s => s.ProductId == p1.ID));
        }

        static UserOrder Order(long userId, long productId, string sku, long number)
        {
            return new UserOrder
            {
                UserID = userId, Email = "a@b.c", Status = UserOrderStatus.待支付,
                UserOrderItemList = new List<UserOrderItem> { new UserOrderItem { ProductId = productId, Sku = sku, number = number, price = 9.99m } }
            };
        }

        [Fact]
        public void UserOrderInsert_WritesOrderItemsStockSalesAndCartInOneBatch()
        {
            // Stock 5 for S1, and two cart lines of 2 and 3 for user 9.
            var p = NewProduct(TestDb.Channel(1).ID, "p", ("S1", 5));
            ShopCartServices.Insert(new ShopCart { UserId = 9, ProductId = p.ID, Sku = "S1", Number = 2 });
            ShopCartServices.Insert(new ShopCart { UserId = 9, ProductId = p.ID, Sku = "S1", Number = 3 });

            var orderId = UserOrderServices.Insert(Order(9, p.ID, "S1", 2));
            Assert.True(orderId > 0);
            var items = UserOrderItemServices.GetAllList(0, m => m.UserOrderID == orderId);
            Assert.Single(items);
            // Worked case: stock 5 minus 2 leaves 3, and saleCount grows by 2.
            Assert.Equal(3, ProductSkuServices.GetAllList(0, s => s.Sku == "S1")[0].Stock);
            Assert.Equal(2, ProductServices.GetModelbyId(p.ID).saleCount);
            // Only the cart line with 3 remains.
            Assert.Equal(new long[] { 3 }, MySystemDataServiceBase<ShopCart>.GetAllList(0, c => c.UserId == 9).Select(c => c.Number));

            // 超过库存：整单不写
            Assert.Equal(-1, UserOrderServices.Insert(Order(9, p.ID, "S1", 4)));
            Assert.Equal(1, MySystemDataServiceBase<UserOrder>.GetCount());
            Assert.Equal(1, UserOrderItemServices.GetCount());
            Assert.Equal(3, ProductSkuServices.GetAllList(0, s => s.Sku == "S1")[0].Stock);
            Assert.Equal(2, ProductServices.GetModelbyId(p.ID).saleCount);
        }

        [Fact]
        public void ProductSkuExcel_MergesByProductAndValue()
        {
            var p = NewProduct(TestDb.Channel(1).ID, "p", ("S1", 5));
            // Rows are matched by product and Value: S1 is updated and S2 is added.
            Assert.True(ProductSkuServices.Excel(new List<ProductSku>
            {
                new ProductSku { ProductId = p.ID, Value = "S1", Sku = "S1", Title = "changed", Stock = 40 },
                new ProductSku { ProductId = p.ID, Value = "S2", Sku = "S2", Title = "new", Stock = 8 },
            }));
            var skus = ProductSkuServices.GetAllList(0, s => s.ProductId == p.ID, s => s.Value);
            Assert.Equal(new[] { "S1:changed:40", "S2:new:8" }, skus.Select(s => s.Value + ":" + s.Title + ":" + s.Stock));
        }

        [Fact]
        public void UpdateClicks_AddsOne()
        {
            var p = NewProduct(TestDb.Channel(1).ID, "p");
            // Returns the new count, 1 after the first call.
            Assert.Equal(1, ProductServices.UpdateClicks(p.ID));
            ProductServices.UpdateClicks(p.ID);
            Assert.Equal(2, ProductServices.GetModelbyId(p.ID).clicks);
        }
    }
}
