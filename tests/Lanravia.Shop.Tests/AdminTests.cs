/*
 * Integration tests that drive the running site's admin pages and API over HTTP through the
 * SiteFixture client, then read the database directly through the services to check what each
 * request left behind. The class is in the xUnit "site" collection, so its tests share the
 * injected fixture and run one at a time with the other members of that collection; the
 * constructor calls site.UseSiteDatabase before any test body runs. Most tests post form fields,
 * check the JSON reply with Ok, and then look rows up by a distinctive title, name or SKU code.
 * The last test calls the page attribute directly and switches the signed-in admin through
 * SignInStandIn.AdminUserName, resetting it in finally.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using System.Web.Routing;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 后台任务：经真实站点的页面与接口，检查数据库中留下的结果
    /// </summary>
    [Collection("site")]
    public class AdminTests
    {
        /// <summary>
        /// Base path of the shop admin API. Action names are appended, some with a product type
        /// segment such as "ProductAdd/3"; the ShopConfig and ShipTemplate tests use a lower-case
        /// spelling of the same path.
        /// </summary>
        const string Api = "/api/1/Shop_ApiManager/";
        /// <summary>
        /// Gives the HTTP client, the base URL and the site's folder on disk.
        /// </summary>
        readonly SiteFixture site;

        /// <summary>
        /// xUnit builds a new instance for each test, so UseSiteDatabase runs before every test.
        /// </summary>
        public AdminTests(SiteFixture site) { this.site = site; site.UseSiteDatabase(); }

        /// <summary>
        /// Passes showMessage as the assertion message, so a failed call reports the server's own
        /// text instead of a bare false.
        /// </summary>
        static void Ok(JObject res) => Assert.True((bool)res["success"], (string)res["showMessage"]);

        /// <summary>
        /// 商品类型 3 的字段（默认字段加“规格”），与一个商品
        /// </summary>
        long Product(string sku)
        {
            // 商品表单需要的字段（缺少的经接口添加）
            foreach (var (name, control, min) in new[] { ("channelId", "cascade", "1"), ("title", "Text", "1"), ("sortTime", "Date", "1"), ("SpecData", "TextArea", "1") })
                if (ProductConfigServices.GetCount(c => c.WebInfoChannelTypeId == 3 && c.Name == name) == 0)
                    Ok(site.Post(Api + "ProductConfigAdd", ("WebInfoChannelTypeId", 3), ("Title", name), ("Name", name), ("DoNetControl", control), ("Pid", 1), ("IsDisplay", true), ("FormValidType", "None"), ("MinLength", min), ("MaxLength", "5000")));
            // One spec row: Keys maps the spec name to its value, followed by the SKU code, stock,
            // price and weight. The sku argument is pasted into the JSON unescaped, so it must not
            // contain a quote.
            var spec = "[{\"Keys\":{\"Color\":\"Red\"},\"Sku\":\"" + sku + "\",\"Stock\":10,\"Status\":true,\"Image\":\"/u/r.jpg\",\"Price\":9.9,\"MarketPrice\":12,\"Weight\":0.5}]";
            // The fields posted here are the four that the loop above made sure exist for type 3.
            Ok(site.Post(Api + "ProductAdd/3", ("channelId", 3), ("title", "Shirt " + sku), ("sortTime", "2026-01-01 10:00:00"), ("SpecData", spec)));
            // Single fails unless exactly one SKU row carries this code, so each caller uses a
            // code that no other test uses.
            return MySystemDataServiceBase<ProductSku>.GetAllList(0, s => s.Sku == sku).Single().ProductId;
        }

        [Fact]
        public void AfterSales_AddReplyCloseView()
        {
            // UserOrderID 0 creates a ticket that is not tied to an order.
            Ok(site.Post(Api + "AfterSalesAdd", ("UserID", 1), ("UserOrderID", 0), ("Title", "Broken zip"), ("Content", "The zip broke")));
            // The title is the only key used to find the new ticket, so no other test may use it.
            var ticket = MySystemDataServiceBase<AfterSales>.GetAllList(0, t => t.Title == "Broken zip").Single();
            // The reply's JSON is also returned so the conversation record can be checked below.
            var reply = site.Post(Api + "AfterSalesReply", ("id", ticket.ID), ("lastId", 0), ("AfterSalesType", "Text"), ("Content", "We send a new one"));
            Ok(reply);
            // 对话记录按属性名输出（页面脚本读 item.Content）
            Assert.Equal("We send a new one", (string)reply["content"]["record"][0]["Content"]);
            Ok(site.Post(Api + "AfterSalesClose", ("id", ticket.ID), ("lastId", 0)));
            // Closing moves the ticket to 已完成.
            Assert.Equal(AfterSalesStatus.已完成, AfterSalesServices.GetModelbyId(ticket.ID).Status);
            // Two history rows: the admin reply and one more row written by the close.
            Assert.Equal(2, MySystemDataServiceBase<AfterSalesHistory>.GetCount(h => h.AfterSalesID == ticket.ID));
            // The view page shows the reply text, which confirms that the history is rendered from
            // the database.
            Assert.Contains("We send a new one", site.Page("/1/Shop_Manager/AfterSalesView?id=" + ticket.ID));
        }

        [Fact]
        public void Product_AddListStatus()
        {
            // 非必填字段留空不做长度校验，填写时仍校验
            if (ProductConfigServices.GetCount(c => c.WebInfoChannelTypeId == 3 && c.Name == "titleSub") == 0)
                Ok(site.Post(Api + "ProductConfigAdd", ("WebInfoChannelTypeId", 3), ("Title", "副标题"), ("Name", "titleSub"), ("DoNetControl", "Text"), ("Pid", 250), ("IsDisplay", true), ("FormValidType", "None"), ("MinLength", "2"), ("MaxLength", "50"), ("LengthError", "副标题请输入2-50字符")));
            // Run after the titleSub field exists, so the normal add must still pass with titleSub
            // left empty.
            var id = Product("PR-1");
            // "x" is one character against MinLength 2, so the add is refused with the field's own
            // LengthError text.
            Assert.Equal("副标题请输入2-50字符", (string)site.Post(Api + "ProductAdd/3", ("channelId", 3), ("title", "Short"), ("titleSub", "x"), ("sortTime", "2026-01-01 10:00:00"), ("SpecData", "[]"))["showMessage"]);
            // The new product has to appear on the first page of 20 rows.
            Assert.Contains("Shirt PR-1", site.Post(Api + "ProductList/3", ("page", 1), ("rp", 20)).ToString());
            // Status false sets the product to the off state; the next line reads it back from the
            // database.
            Ok(site.Post(Api + "ProductStatus/3", ("id", id), ("status", false)));
            Assert.False(ProductServices.GetModelbyId(id).Status);
            // The edit page for type 3 must still render, with a 200 status, for the product that
            // is now switched off.
            Assert.Equal(HttpStatusCode.OK, site.Get("/1/Shop_Manager/ProductEdit/3?id=" + id).StatusCode);

            // 默认字段中的“状态”绑定商品的 Status
            var spec = "[{\"Keys\":{\"Color\":\"Red\"},\"Sku\":\"PR-2\",\"Stock\":1,\"Status\":true,\"Image\":\"/u/r.jpg\",\"Price\":9.9,\"MarketPrice\":12,\"Weight\":0.5}]";
            Ok(site.Post(Api + "ProductAdd/3", ("channelId", 3), ("title", "Hidden"), ("sortTime", "2026-01-01 10:00:00"), ("Status", false), ("SpecData", spec)));
            // Only the posted Status false, and no separate status call, can have switched this
            // product off.
            Assert.False(MySystemDataServiceBase<Product>.GetAllList(0, m => m.title == "Hidden").Single().Status);

            // 排序下移（move=0）：与下一个交换排序时间
            var time = new DateTime(2026, 2, 1);
            // Inserted through the service with no SKUs, one day apart, so the move has a known
            // neighbour to swap with.
            var older = ProductServices.Insert(new Product { channelId = 3, title = "Move older", sortTime = time, ProductSkuList = new List<ProductSku>() });
            var newer = ProductServices.Insert(new Product { channelId = 3, title = "Move newer", sortTime = time.AddDays(1), ProductSkuList = new List<ProductSku>() });
            // move=0 on the newer row; the asserts below show the two sort times traded.
            Ok(site.Post(Api + "ProductMove/3", ("id", newer), ("move", 0), ("title", "Move")));
            // Worked case: newer had time+1 day and older had time; after the move newer holds
            // time and older holds time+1 day.
            Assert.Equal(time, ProductServices.GetModelbyId(newer).sortTime);
            Assert.Equal(time.AddDays(1), ProductServices.GetModelbyId(older).sortTime);
        }

        [Fact]
        public void ProductConfig_Add()
        {
            // Adds a packing field for type 3 that is not displayed.
            Ok(site.Post(Api + "ProductConfigAdd", ("WebInfoChannelTypeId", 3), ("Title", "包装"), ("Name", "packing"), ("DoNetControl", "TextArea"), ("Pid", 1400), ("FormValidType", "None"), ("MinLength", "0"), ("MaxLength", "500")));
            // Exactly one row with this name exists after the add.
            Assert.Equal(1, ProductConfigServices.GetCount(c => c.WebInfoChannelTypeId == 3 && c.Name == "packing"));
            // A second add with the same Name returns code 10003, even though the control and Pid
            // differ.
            Assert.Equal(10003, (int)site.Post(Api + "ProductConfigAdd", ("WebInfoChannelTypeId", 3), ("Title", "包装"), ("Name", "packing"), ("DoNetControl", "Text"), ("Pid", 1), ("FormValidType", "None"))["code"]);
        }

        [Fact]
        public void ProductSku_AddEditStock()
        {
            // The product starts with one SKU, SK-1; the next line adds a second one.
            var productId = Product("SK-1");
            Ok(site.Post(Api + "ProductSkuAdd", ("ProductId", productId), ("Title", "Blue"), ("Sku", "SK-2"), ("Value", "Blue"), ("Image", "/u/b.jpg"), ("Weight", 1), ("MarketPrice", 2), ("Price", 1.5), ("Stock", 4), ("Status", true)));
            var sku = MySystemDataServiceBase<ProductSku>.GetAllList(0, s => s.Sku == "SK-2").Single();
            // The edit page marks the True radio button as checked for an SKU that is on.
            Assert.Contains("value=\"True\" checked=\"checked\"", site.Page("/1/Shop_Manager/ProductSkuEdit?id=" + sku.ID));
            // 下架
            Ok(site.Post(Api + "ProductSkuEdit", ("id", sku.ID), ("Title", "Blue"), ("Sku", "SK-2"), ("Value", "Blue"), ("Image", "/u/b.jpg"), ("Weight", 1), ("MarketPrice", 2), ("Price", 1.5), ("Stock", 40), ("Status", false)));
            // Stock 40 replaces the earlier stock of 4 rather than being added to it.
            Assert.Equal(40, ProductSkuServices.GetModelbyId(sku.ID).Stock);
            Assert.False(ProductSkuServices.GetModelbyId(sku.ID).Status);

            // Sku 图片上传：图片保存到 upload，其他类型的文件不保存
            JObject Upload(string fileName)
            {
                // A three-byte body posted under the form field "Filedata" with the given file
                // name.
                var form = new System.Net.Http.MultipartFormDataContent { { new System.Net.Http.ByteArrayContent(new byte[] { 1, 2, 3 }), "Filedata", fileName } };
                // The upload endpoint sits under "selectapi/", outside the Api prefix; the calls
                // block on .Result.
                return JObject.Parse(site.Client.PostAsync(site.BaseUrl + "selectapi/1/Upload", form).Result.Content.ReadAsStringAsync().Result);
            }
            var image = Upload("blue.png");
            Ok(image);
            // content is a site-relative path; the leading slash is trimmed so that Path.Combine
            // joins it under SiteDir instead of treating it as rooted.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(site.SiteDir, ((string)image["content"]).TrimStart('/'))));
            // A file named .aspx is refused with code 1001.
            Assert.Equal(1001, (int)Upload("notes.aspx")["code"]);
        }

        [Fact]
        public void ShopCart_ListDelete()
        {
            var productId = Product("CA-1");
            var cart = new ShopCart { UserId = 1, ProductId = productId, Sku = "CA-1", Number = 2, Title = "cart-line" };
            // Insert fills in cart.ID, which the delete and the final check rely on.
            ShopCartServices.Insert(cart);
            Assert.Contains("cart-line", site.Post(Api + "ShopCartList", ("page", 1), ("rp", 20)).ToString());
            // After the delete, GetModelbyId returns null for that id.
            Ok(site.Post(Api + "ShopCartDelete", ("id", cart.ID)));
            Assert.Null(ShopCartServices.GetModelbyId(cart.ID));
        }

        [Fact]
        public void ShopConfig_SaveAndReadBack()
        {
            Ok(site.Post("/api/1/shop_apimanager/ShopConfig", ("CurrencySymbol", "USD"), ("MaxShopNumber", 12), ("MaxAddress", 3), ("AutoClose", 30), ("AutoReceiptDay", 7), ("IsLoginBuy", false)));
            // Reads the first row of the config table back to check the stored number.
            Assert.Equal(12, MySystemDataServiceBase<ShopConfig>.GetAllList(1)[0].MaxShopNumber);
            // 100000 is above the allowed 0-99999, so the save is refused with the field's
            // message.
            Assert.Equal("单产品购买数量请输入0-99999之间的数字", (string)site.Post("/api/1/shop_apimanager/ShopConfig", ("CurrencySymbol", "USD"), ("MaxShopNumber", 100000))["showMessage"]);
            // The page still shows 12, so the refused save left the stored row unchanged.
            Assert.Contains("value=\"12\"", site.Page("/1/Shop_Manager/ShopConfig"));
        }

        [Fact]
        public void UserAddress_AddEdit()
        {
            // PhoneCode is posted with a leading plus sign.
            Ok(site.Post(Api + "UserAddressAdd", ("UserID", 1), ("AsName", "a7"), ("FirstName", "Ann"), ("LastName", "Lee"), ("PhoneCode", "+33"), ("Phone", "12"), ("CountryID", 3), ("City", "Paris"), ("StreetAddress", "1 rue"), ("ZipCode", "75001"), ("IsDefault", true)));
            var address = MySystemDataServiceBase<UserAddress>.GetAllList(0, a => a.AsName == "a7").Single();
            // The stored code lacks the plus: "+33" becomes "33".
            Assert.Equal("33", address.PhoneCode);
            Ok(site.Post(Api + "UserAddressEdit", ("id", address.ID), ("UserID", 1), ("AsName", "a7"), ("FirstName", "Ann"), ("LastName", "Lee"), ("PhoneCode", "33"), ("Phone", "12"), ("CountryID", 3), ("City", "Lyon"), ("StreetAddress", "1 rue"), ("ZipCode", "69001"), ("IsDefault", true)));
            // The edit updates the same row in place; the city read back is the new one.
            Assert.Equal("Lyon", UserAddressServices.GetModelbyId(address.ID).City);
        }

        [Fact]
        public void UserAddressHistory_ListDelete()
        {
            // The history row is written straight through the service; Insert returns its id.
            var id = UserAddressHistoryServices.Insert(new UserAddressHistory { UserID = 1, AsName = "history-a8", CountryID = 3 });
            Assert.Contains("history-a8", site.Post(Api + "UserAddressHistoryList", ("page", 1), ("rp", 20)).ToString());
            Ok(site.Post(Api + "UserAddressHistoryDelete", ("id", id)));
            Assert.Null(UserAddressHistoryServices.GetModelbyId(id));
        }

        [Fact]
        public void Order_ShipWithHistory()
        {
            var order = new UserOrder { UserID = 1, Email = "member@example.com", Status = UserOrderStatus.待发货, CountryID = 3, Price = 10, TotalPrice = 10, UserOrderItemList = new List<UserOrderItem>() };
            // Insert returns the new id; it is copied back so the later calls can use order.ID.
            order.ID = UserOrderServices.Insert(order);
            Assert.Contains("member@example.com", site.Page("/1/Shop_Manager/UserOrderEdit?id=" + order.ID));
            Ok(site.Post(Api + "UserOrderShip", ("id", order.ID), ("ShipChannel", "DHL"), ("ShipNo", "123")));
            // Shipping a 待发货 order moves it to 待收货.
            Assert.Equal(UserOrderStatus.待收货, UserOrderServices.GetModelbyId(order.ID).Status);
            // The ship channel appears in the order's history log list.
            Assert.Contains("DHL", site.Post(Api + "UserOrderHistoryLogList", ("UserOrderID", order.ID), ("page", 1), ("rp", 20)).ToString());
            // 日志时间与订单时间同为系统时间
            var log = MySystemDataServiceBase<UserOrderHistoryLog>.GetAllList(0, l => l.UserOrderID == order.ID).Single();
            // order.AddTime is read from the in-memory object after Insert, and the log time must
            // lie within five minutes of it.
            Assert.Equal(order.AddTime, log.AddTime, TimeSpan.FromMinutes(5));
        }

        [Fact]
        public void ShipAreaTemplate_AddList()
        {
            // The area value "C_3" is posted as a plain string and is read back unchanged below.
            Ok(site.Post(Api + "ShipAreaTemplateAdd", ("Title", "area-a10"), ("Area", "C_3"), ("FirstEstimate", 1), ("FirstPrice", 5), ("AddEstimate", 1), ("AddPrice", 2), ("sortTime", "2026-01-01 10:00:00"), ("Status", true)));
            Assert.Equal("C_3", MySystemDataServiceBase<ShipAreaTemplate>.GetAllList(0, a => a.Title == "area-a10").Single().Area);
            Assert.Contains("area-a10", site.Post(Api + "ShipAreaTemplateList", ("page", 1), ("rp", 20)).ToString());
        }

        [Fact]
        public void ShipTemplate_Save()
        {
            Ok(site.Post("/api/1/shop_apimanager/ShipTemplate", ("Title", "global"), ("ShipTemplateType", "Weight"), ("NoShipPriceType", "Ship"), ("FirstEstimate", 1), ("FirstPrice", 5), ("AddEstimate", 1), ("AddPrice", 2)));
            // The enum posted by name as "Weight" is stored as ShipTemplateType.Weight.
            Assert.Equal(ShipTemplateType.Weight, MySystemDataServiceBase<ShipTemplate>.GetAllList(1)[0].ShipTemplateType);
        }

        [Fact]
        public void UserAddressConfig_AddCopy()
        {
            // The address config API has its own controller path, separate from the shop API.
            Ok(site.Post("/api/1/UserAddressConfig_ApiManager/UserAddressConfigAdd", ("Title", "城市"), ("Name", "City"), ("DoNetControl", "Text"), ("Pid", 1), ("FormValidType", "None")));
            var row = MySystemDataServiceBase<UserAddressConfig>.GetAllList(0, c => c.Name == "City").Single();
            Ok(site.Post("/api/1/UserAddressConfig_ApiManager/UserAddressConfigCopy", ("id", row.ID)));
            // The copy keeps the Name, so two rows named City exist afterwards.
            Assert.Equal(2, MySystemDataServiceBase<UserAddressConfig>.GetCount(c => c.Name == "City"));
        }

        [Fact]
        public void Attributes_RefuseNobodyAndMissingKey()
        {
            // The attribute is built and called directly, without a request, for the ProductList
            // permission.
            var page = new Models.PageAdminValidateAttribute("ProductList", true, true);
            var routes = new RouteData();
            // The attribute reads the product type from this route value.
            routes.Values["webInfoChannelTypeId"] = "3";
            var context = new ActionExecutingContext { RouteData = routes };
            try
            {
                // An empty name means nobody is signed in, and the attribute answers 401.
                SignInStandIn.AdminUserName = "";
                page.OnActionExecuting(context);
                Assert.Equal(401, ((HttpStatusCodeResult)context.Result).StatusCode);
                // 站点上：登录的管理员不存在时页面返回 401（不转到登录页）
                var admin = PermissionsAdminServices.GetModelbyUserName("admin");
                // Renaming the admin row makes the signed-in name match no row, which the page
                // answers with 401.
                admin.UserName = "away";
                MySystemDataServiceBase<PermissionsAdmin>.WriteContext.UpdateEntity(admin);
                try { Assert.Equal(HttpStatusCode.Unauthorized, site.Get("/1/Shop_Manager/UserOrderList").StatusCode); }
                finally { admin.UserName = "admin"; MySystemDataServiceBase<PermissionsAdmin>.WriteContext.UpdateEntity(admin); }

                // The clerk's PermissionsList holds only ProductList_4 while the route carries
                // type 3, so the attribute answers 403.
                MySystemDataServiceBase<PermissionsAdmin>.WriteContext.InsertEntity(new PermissionsAdmin { UserName = "clerk", Name = "clerk", PermissionsList = "ProductList_4" });
                SignInStandIn.AdminUserName = "clerk";
                // Result is cleared before each call so that the assert reads what this call set,
                // not the earlier 401.
                context.Result = null;
                page.OnActionExecuting(context);
                Assert.Equal(403, ((HttpStatusCodeResult)context.Result).StatusCode);

                SignInStandIn.AdminUserName = "admin";
                context.Result = null;
                page.OnActionExecuting(context);
                // For the admin, the attribute leaves Result null, so the action would go on.
                Assert.Null(context.Result);
            }
            finally { SignInStandIn.AdminUserName = null; }
        }
    }
}
