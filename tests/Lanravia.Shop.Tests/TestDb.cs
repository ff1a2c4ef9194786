/*
 * Gives each test its own temporary SQLite database and fills it with shop fixtures. Fresh points
 * DataModel at a new file, creates the tables and removes the previous test's file. Shop and Store
 * then seed that database in layers: Shop adds a site, a product channel type and a channel, and
 * Store builds on Shop with shop settings, shipping, a country, a member and a two-SKU product.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.IO;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 每个测试用一个新的 SQLite 文件
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// Path of the database file from the previous Fresh call; only that one file is remembered
        /// and deleted.
        /// </summary>
        static string last;

        public static string Fresh()
        {
            // The previous file is deleted before the connection string moves on, so the file made
            // by the last Fresh call stays on disk.
            if (last != null) File.Delete(last);
            // A GUID in "N" format (32 hex digits, no dashes) gives every call a new file name, so
            // no test sees another test's rows.
            var file = Path.Combine(Path.GetTempPath(), "lanravia-test-" + Guid.NewGuid().ToString("N") + ".db");
            DataModel.ConnectionString = "Data Source=" + file;
            DataModel.CreateTables();
            CacheHelper.RemoveStart("");
            return last = file;
        }

        /// <summary>
        /// 站点、商品栏目类型（默认商品字段加一个“规格” SpecData 字段）和一个该类型的栏目
        /// </summary>
        public static (long webId, long typeId, Channel channel) Shop()
        {
            var web = new WebInfo { status = true };
            MySystemDataServiceBase<WebInfo>.WriteContext.InsertEntity(web);
            var type = new WebInfoChannelType { Name = "商品", ControllerName = "shop", ActionName = "product", IsSetProduct = true, TargetWebInfoId = web.ID };
            MySystemDataServiceBase<WebInfoChannelType>.WriteContext.InsertEntity(type);
            // The field list for the new type gets the extra SpecData field and is then inserted
            // as a whole.
            var fields = ProductConfigManager.GetConfigList(type.ID);
            // MinLength "1" makes the spec field required, with LengthError as its message.
            fields.Add(new ProductConfig { WebInfoChannelTypeId = type.ID, Name = "SpecData", Title = "规格", DoNetControl = Enum.DoNetControl.TextArea, Pid = 1200, MinLength = "1", LengthError = "请填写规格" });
            DAL.ProductConfigServices.InsertList(fields);
            return (web.ID, type.ID, Channel(web.ID, type.ID));
        }

        /// <summary>
        /// 商城设置、运费模板（按件，未覆盖区域不发货）、一个国家及其配送区域、会员，和一个有两个 SKU 的商品
        /// </summary>
        public static (MemberUsers member, Product product, int countryId) Store(int maxAddress = 2)
        {
            var (webId, typeId, channel) = Shop();
            ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 100, MaxAddress = maxAddress, AutoClose = 30, AutoReceiptDay = 7, IsRate = true, RateDay = 10, IsLoginBuy = false });
            ShipTemplateManager.Update(new ShipTemplate { Title = "ship", ShipTemplateType = Enum.ShipTemplateType.Number, NoShipPriceType = Enum.NoShipPriceType.NotShip, FirstEstimate = 1, FirstPrice = 5, AddEstimate = 1, AddPrice = 1 });
            var country = new Country { title = "法国", titleEn = "France" };
            MySystemDataServiceBase<Country>.WriteContext.InsertEntity(country);
            // The area key is "C_" plus the country ID, so country 7 gives "C_7".
            BLL.ShipAreaTemplateManager.Insert(new ShipAreaTemplate { Title = "FR", Area = "C_" + country.ID, FirstEstimate = 1, FirstPrice = 5, AddEstimate = 1, AddPrice = 1, Status = true, sortTime = TimeHelper.Now });
            var member = new MemberUsers { UserName = "member", Email = "m@example.com", Status = true };
            MySystemDataServiceBase<MemberUsers>.WriteContext.InsertEntity(member);
            // Two SKUs: Red R1 has stock 10 and price 10, and Blue B1 has stock 3 and price 20.
            var spec = "[{\"Keys\":{\"Color\":\"Red\"},\"Sku\":\"R1\",\"Stock\":10,\"Status\":true,\"Image\":\"/u/r.jpg\",\"Price\":10,\"MarketPrice\":12,\"Weight\":0.5},"
                + "{\"Keys\":{\"Color\":\"Blue\"},\"Sku\":\"B1\",\"Stock\":3,\"Status\":true,\"Image\":\"/u/b.jpg\",\"Price\":20,\"MarketPrice\":25,\"Weight\":1}]";
            // Insert returns a result wrapper, and its content is cast back to the saved Product.
            var product = (Product)BLL.ProductManager.Insert(new Product { channelId = channel.ID, title = "Shirt", sortTime = TimeHelper.Now, SpecData = spec }, webId, typeId).content;
            return (member, product, country.ID);
        }

        /// <summary>
        /// 插入一个栏目
        /// </summary>
        public static Channel Channel(long webId, long typeId = 1)
        {
            // Title is "channel" plus the site ID, so site 3 gives "channel3".
            var c = new Channel { WebInfoId = webId, WebInfoChannelTypeId = typeId, Title = "channel" + webId, Status = true };
            MySystemDataServiceBase<Channel>.WriteContext.InsertEntity(c);
            return c;
        }
    }
}
