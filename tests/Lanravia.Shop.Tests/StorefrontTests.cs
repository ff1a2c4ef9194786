/*
 * Requests storefront pages from the running site over its seed data. The constructor first points
 * the test process at the site's database, so rows inserted here are the ones the site reads.
 * NewProduct inserts a product in channel 3 with one SKU, and NewOrder inserts an order for member
 * 1 with a fresh random SKU so repeated calls do not collide. Tests then request channel URLs and
 * check HTML fragments, status codes and redirect locations. Guest access to an order goes through
 * the keyText query that UserConfigHelper.OrderDetailUrl builds from the order ID and email.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Collections.Generic;
using System.Net;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 前台页面：经栏目地址模板的真实路由，在初始数据上（栏目 1 购物车/订单，2 支付，3 商品；会员 1）
    /// </summary>
    [Collection("site")]
    public class StorefrontTests
    {
        readonly SiteFixture site;

        public StorefrontTests(SiteFixture site) { this.site = site; site.UseSiteDatabase(); }

        /// <summary>
        /// Without a sortTime the product sorts at the current time; every product has one Red SKU
        /// at 9.5 with stock 7.
        /// </summary>
        static Product NewProduct(string title, string sku, System.DateTime? sortTime = null, bool isTop = false)
        {
            var p = new Product { channelId = 3, title = title, sortTime = sortTime ?? TimeHelper.Now, isTop = isTop, ProductSkuList = new List<ProductSku> { new ProductSku { Sku = sku, Value = "Red", Title = title + " Red", Price = 9.5m, Stock = 7 } } };
            p.ID = ProductServices.Insert(p);
            return p;
        }

        static UserOrder NewOrder(UserOrderStatus status)
        {
            // Eight hex characters of a new GUID give each order's product its own SKU code.
            var product = NewProduct("Order item", "SF-" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
            // PayTime is an hour ahead so the site's unpaid-order job, running every second, does
            // not close the order during the test.
            var order = new UserOrder { UserID = 1, Email = "member@example.com", Status = status, PayTime = TimeHelper.Now.AddHours(1), Price = 19, TotalPrice = 19, CurrencySymbol = "USD", FirstName = "Ann", CountryID = 2, ProvinceID = 36,
                UserOrderItemList = new List<UserOrderItem> { new UserOrderItem { ProductId = product.ID, ProductTitle = "Order item", Sku = product.ProductSkuList[0].Sku, number = 2, price = 9.5m } } };
            order.ID = UserOrderServices.Insert(order);
            return order;
        }

        [Fact]
        public void ProductDetail_ShowsTitleSkusAndNotFound()
        {
            // 上一个：排序时间紧挨着的商品（不是更早的置顶商品）
            var time = TimeHelper.Now.AddYears(1);
            // These three products sort a year ahead and a day apart; the pinned one is the oldest
            // and is marked isTop.
            NewProduct("Pinned shirt", "SF-3", time, true);
            NewProduct("Previous shirt", "SF-4", time.AddDays(1));
            var p = NewProduct("Storefront shirt", "SF-1", time.AddDays(2));
            var page = site.Page("/shop/productdetail/3/" + p.ID + "?keyText=SF-1");
            Assert.Contains("Storefront shirt", page);
            Assert.Contains("SF-1", page);
            Assert.Contains("上一个：Previous shirt", page);
            // An ID with no product answers 404.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/shop/productdetail/3/999999").StatusCode);
        }

        [Fact]
        public void ProductList_ShowsTheChannelsProductsWithLinks()
        {
            var p = NewProduct("Listed shirt", "SF-L");
            var page = site.Page("/shop/product/3");
            // The exact anchor checks both the detail URL built from channel and product ID and
            // the title as link text.
            Assert.Contains("href=\"/shop/productdetail/3/" + p.ID + "\">Listed shirt</a>", page);
        }

        [Fact]
        public void Cart_ShowsTheGuestCookieLines()
        {
            var p = NewProduct("Cookie shirt", "SF-2");
            // The guest cart is sent as the UserShop cookie, holding the cart list as URL-encoded
            // JSON, with no database rows behind it.
            var cart = new List<ShopCart> { new ShopCart { ID = 5, ProductId = p.ID, Sku = "SF-2", Number = 3, ProductTitle = "Cookie shirt", Value = "Red", Price = 9.5m } };
            var page = site.Get("/shop/order/1", "UserShop=" + WebUtility.UrlEncode(JsonHelper.ToJsonString(cart))).Content.ReadAsStringAsync().Result;
            Assert.Contains("Cookie shirt", page);
            Assert.Contains("<a href=\"/shop/productdetail/3/" + p.ID + "?keyText=SF-2\">", page);
        }

        [Fact]
        public void OrderDetail_GuestNeedsTheRightKeyText()
        {
            var order = NewOrder(UserOrderStatus.待支付);
            var url = UserConfigHelper.OrderDetailUrl(order.ID, order.Email);
            Assert.StartsWith("/shop/orderdetail/1/" + order.ID + "?keyText=", url);
            var page = site.Get(url);
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            var html = page.Content.ReadAsStringAsync().Result;
            Assert.Contains("订单号：" + order.ID, html);
            // The seed data's country 2 and province 36 must be rendered as this address text.
            Assert.Contains("Alaska United States", html);
            // The same order with a wrong key answers 404.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/shop/orderdetail/1/" + order.ID + "?keyText=wrong").StatusCode);
        }

        [Fact]
        public void Payment_ShowsAmountOrRedirectsWhenNoLongerUnpaid()
        {
            var unpaid = NewOrder(UserOrderStatus.待支付);
            // Only the query after ? is reused, now on payment channel 2.
            var key = UserConfigHelper.OrderDetailUrl(unpaid.ID, unpaid.Email).Split('?')[1];
            // The order's Price of 19 must appear with two decimals.
            Assert.Contains("19.00", site.Page("/shop/paymentdetail/2/" + unpaid.ID + "?" + key));

            var paid = NewOrder(UserOrderStatus.待发货);
            var response = site.Get("/shop/paymentdetail/2/" + paid.ID + "?" + UserConfigHelper.OrderDetailUrl(paid.ID, paid.Email).Split('?')[1]);
            // An order that is no longer 待支付 is redirected from payment to its own detail URL.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal(UserConfigHelper.OrderDetailUrl(paid.ID, paid.Email), response.Headers.Location.OriginalString);
        }

        [Fact]
        public void ChannelRequiringLogin_RedirectsAGuest()
        {
            // IsLogin marks the new channel as members-only; its URL templates follow the seed
            // product channel.
            var channel = new Channel { WebInfoId = 1, WebInfoChannelTypeId = 3, Title = "Members only", Url = "/shop/product/{channelId}", ChildUrl = "/shop/productdetail/{channelId}/{articleId}", IsLogin = true, Status = true };
            MySystemDataServiceBase<Channel>.WriteContext.InsertEntity(channel);
            var response = site.Get("/shop/product/" + channel.ID);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The guest is sent to the login page with a returnUrl parameter.
            Assert.StartsWith("/login?returnUrl=", response.Headers.Location.OriginalString);
        }
    }
}
