/*
 * Tests that call the BLL managers directly, with no web site involved, on a database that
 * TestDb.Fresh recreates before every test. Each test checks the code and showMessage of the
 * returned result, then reads rows back through the managers or MySystemDataServiceBase to confirm
 * what was stored. TestDb.Shop supplies the web id, the product type id and a channel that the
 * product, config and shipping tests need. NewProduct only builds a Product whose SpecData holds
 * one spec row per SKU code; it writes nothing until a manager inserts it.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 后台：表单规则、售后工单、商品与规格、商品参数、运费、配送区域、地址字段配置、列表数据
    /// </summary>
    public class BackOfficeTests
    {
        /// <summary>
        /// xUnit creates one instance per test, so every test starts on a fresh database.
        /// </summary>
        public BackOfficeTests() { TestDb.Fresh(); }

        [Fact]
        public void ShopConfigUpdate_RejectsOutOfRangeWithTheFieldsMessage()
        {
            var bad = ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 100000 });
            Assert.False(bad.success);
            // The refusal carries the range message of the MaxShopNumber field.
            Assert.Equal("单产品购买数量请输入0-99999之间的数字", bad.showMessage);
            // Refused because CurrencySymbol is empty.
            Assert.False(ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "" }).success); // 货币单位必选

            // The first accepted save returns 1002 and the next one returns 2001.
            Assert.Equal(1002, ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 10, AutoClose = 30 }).code);
            var second = ShopConfigManager.Update(new ShopConfig { CurrencySymbol = "USD", MaxShopNumber = 99999 });
            Assert.Equal(2001, second.code);
            // The cached config already holds 99999 right after the update, with no reload step.
            Assert.Equal(99999, ShopConfigManager.GetConfigByCache().MaxShopNumber);
        }

        [Fact]
        public void AfterSales_InsertReplyClose()
        {
            var created = AfterSalesManager.Insert(new AfterSales { UserID = 5, UserOrderID = 9, Title = "broken", Content = "it broke" });
            Assert.Equal(1002, created.code);
            // On success, content is the inserted AfterSales entity, with its ID filled in.
            var id = ((AfterSales)created.content).ID;
            var ticket = AfterSalesManager.GetModelbyId(id);
            Assert.Equal(AfterSalesStatus.已创建, ticket.Status);
            // A new ticket counts as last reported by the user.
            Assert.True(ticket.IsUserLastReport);

            // A text reply with empty content is refused.
            Assert.False(AfterSalesManager.AdminReply(id, 1, new AfterSalesHistory { AfterSalesType = AfterSalesType.Text, Content = "" }).success);
            Assert.Equal(2003, AfterSalesManager.AdminReply(id, 1, new AfterSalesHistory { AfterSalesType = AfterSalesType.Text, Content = "we will fix" }).code);
            ticket = AfterSalesManager.GetModelbyId(id);
            Assert.Equal(AfterSalesStatus.处理中, ticket.Status);
            // After the admin replies, the ticket moves to 处理中 and the last report flag turns
            // false.
            Assert.False(ticket.IsUserLastReport);

            Assert.Equal(2003, AfterSalesManager.Close(id, true).code);
            Assert.Equal(AfterSalesStatus.已完成, AfterSalesManager.GetModelbyId(id).Status);
            // History is ordered by ID, which is the order of writing.
            var history = MySystemDataServiceBase<AfterSalesHistory>.GetAllList(0, h => h.AfterSalesID == id, h => h.ID);
            // The refused empty reply wrote no row; only the admin reply and the closing system
            // message exist.
            Assert.Equal(new[] { SendFrom.管理员, SendFrom.系统 }, history.Select(h => h.SendFrom).ToArray());
            Assert.Equal("工单已关闭", history[1].Content);
            // An id with no ticket behind it returns 2002 instead of throwing.
            Assert.Equal(2002, AfterSalesManager.Close(id + 100, true).code);
        }

        static Product NewProduct(long channelId, string title, params string[] skus)
        {
            // One spec row per SKU code, each with a single Color key "c-" plus the code, so every
            // row differs.
            var spec = skus.Select(s => new SkuTableVueModel
            {
                Keys = new Dictionary<string, string> { { "Color", "c-" + s } },
                Sku = s, Stock = 10, Status = true, Image = "/u/" + s + ".jpg", Price = 9.9m, MarketPrice = 12m, Weight = 0.5m
            }).ToList();
            // Only builds the entity; the caller inserts it through ProductManager.
            return new Product { channelId = channelId, title = title, sortTime = TimeHelper.Now, SpecData = JsonHelper.ToJsonString(spec) };
        }

        [Fact]
        public void ProductInsertAndUpdate_WithSpecTable()
        {
            var (webId, typeId, channel) = TestDb.Shop();
            // An empty spec array is refused with 1001, even though the channel is valid.
            Assert.Equal(1001, ProductManager.Insert(new Product { channelId = channel.ID, title = "t", sortTime = TimeHelper.Now, SpecData = "[]" }, webId, typeId).code);
            // Channel 0 counts as no category chosen.
            Assert.Equal("请选择所属分类", ProductManager.Insert(NewProduct(0, "t", "A"), webId, typeId).showMessage);

            var r = ProductManager.Insert(NewProduct(channel.ID, "Shirt", "R1", "B1"), webId, typeId);
            Assert.Equal(1002, r.code);
            var id = ((Product)r.content).ID;
            var skus = ProductSkuManager.GetAllList(0, s => s.ProductId == id);
            // Each SKU title is the product title plus a space and the spec value, for example
            // "Shirt" and c-R1 give "Shirt c-R1".
            Assert.Equal(new[] { "B1:Shirt c-B1", "R1:Shirt c-R1" }, skus.Select(s => s.Sku + ":" + s.Title).OrderBy(s => s));

            // The same code twice within one product returns 11001.
            Assert.Equal(11001, ProductManager.Insert(NewProduct(channel.ID, "Dup", "X1", "X1"), webId, typeId).code);
            // A code that another product already holds (R1) returns 11003.
            Assert.Equal(11003, ProductManager.Insert(NewProduct(channel.ID, "Other", "R1"), webId, typeId).code);

            var edit = NewProduct(channel.ID, "Shirt2", "R1", "G1");
            edit.ID = id;
            Assert.Equal(2003, ProductManager.Update(edit, webId, typeId).code);
            Assert.Equal("Shirt2", ProductManager.GetModelbyId(id).title);
            // The update replaces the SKU set: B1 is dropped, G1 is added and R1 is kept.
            Assert.Equal(new[] { "G1", "R1" }, ProductSkuManager.GetAllList(0, s => s.ProductId == id).Select(s => s.Sku).OrderBy(s => s));

            var other = ((Product)ProductManager.Insert(NewProduct(channel.ID, "Other", "Z1"), webId, typeId).content).ID;
            var steal = NewProduct(channel.ID, "Other", "R1");
            steal.ID = other;
            // Another product cannot take R1 through an update either: 11003.
            Assert.Equal(11003, ProductManager.Update(steal, webId, typeId).code);
        }

        [Fact]
        public void ProductMoveOrderBy_SwapsWithTheNeighbour()
        {
            var (webId, typeId, channel) = TestDb.Shop();
            var now = TimeHelper.Now;
            var ids = new List<long>();
            for (int i = 0; i < 3; i++)
            {
                var p = NewProduct(channel.ID, "p" + i, "S" + i);
                // Sort times one minute apart: now, now+1, now+2.
                p.sortTime = now.AddMinutes(i);
                ids.Add(((Product)ProductManager.Insert(p, webId, typeId).content).ID);
            }
            // Moving ids[0] with true swaps it with ids[1]; the three asserts show ids[1]=now,
            // ids[0]=now+1 and ids[2]=now+2.
            Assert.Equal(6001, ProductManager.MoveOrderBy(ids[0], webId, typeId, true, null).code);
            Assert.Equal(now.AddMinutes(1), ProductManager.GetModelbyId(ids[0]).sortTime, TimeSpan.FromMilliseconds(1));
            Assert.Equal(now, ProductManager.GetModelbyId(ids[1]).sortTime, TimeSpan.FromMilliseconds(1));
            Assert.Equal(now.AddMinutes(2), ProductManager.GetModelbyId(ids[2]).sortTime, TimeSpan.FromMilliseconds(1));

            // 上一个/下一个为相邻的商品（此时排序为 ids[1] < ids[0] < ids[2]）
            Assert.Equal(ids[0], ProductManager.GetNextModel(ProductManager.GetModelbyId(ids[1])).ID);
            // The neighbours follow sortTime: ids[0] is both the next of ids[1] and the previous
            // of ids[2].
            Assert.Equal(ids[0], ProductManager.GetPrevModel(ProductManager.GetModelbyId(ids[2])).ID);
            Assert.Equal(ids[0], ProductManager.GetNextTypeModel(ProductManager.GetModelbyId(ids[1])).ID);
        }

        [Fact]
        public void SeededProductFields_OfferTheChannelsOfTheType()
        {
            var (webId, typeId, channel) = TestDb.Shop();
            // Renders the seeded type fields for an empty product into HTML.
            var html = ProductManager.GetFormValidator(webId, typeId, "1").ToSetHtml(new Product()).Value;
            // The channel field lists the channels of this type as options.
            Assert.Contains("<option value=\"" + channel.ID + "\">", html);
            Assert.Contains("name=\"Status\"", html);
        }

        [Fact]
        public void ProductConfigInsert_RefusesADuplicateField()
        {
            var (webId, typeId, _) = TestDb.Shop();
            var field = new ProductConfig { WebInfoChannelTypeId = typeId, Title = "标题", Name = "title", DoNetControl = DoNetControl.Text, MinLength = "0", MaxLength = "50" };
            // "title" already exists among the seeded fields: 10003.
            Assert.Equal(10003, ProductConfigManager.Insert(field, webId).code);
            field.Name = "titleSub";
            // A new name returns 10004.
            Assert.Equal(10004, ProductConfigManager.Insert(field, webId).code);
            field.ValidList = RegexEnum.Email;
            field.Name = "packing";
            // With ValidList set to Email, the result is 10002.
            Assert.Equal(10002, ProductConfigManager.Insert(field, webId).code);
        }

        [Fact]
        public void EstimateShip_ByPieceByWeightAndUnshippedArea()
        {
            // Priced by piece: 5 for the first piece, then 3 for each further 2 pieces; NotShip
            // applies to areas that have no area template.
            Assert.Equal(1002, ShipTemplateManager.Update(new ShipTemplate { Title = "ship", ShipTemplateType = ShipTemplateType.Number, NoShipPriceType = NoShipPriceType.NotShip, FirstEstimate = 1, FirstPrice = 5, AddEstimate = 2, AddPrice = 3 }).code);
            // Area template for C_7: 10 for the first 2 pieces, then 4 for each further piece.
            Assert.Equal(1002, ShipAreaTemplateManager.Insert(new ShipAreaTemplate { Title = "FR", Area = "C_7", FirstEstimate = 2, FirstPrice = 10, AddEstimate = 1, AddPrice = 4, Status = true, sortTime = TimeHelper.Now }).code);

            // The keys are built as product id, "_Sku_", then the code; the 3+2 pieces are counted
            // together as 5.
            var piece = ShipTemplateManager.EstimateShip(new List<(string, long)> { ("1_Sku_A", 3), ("1_Sku_B", 2) }, 7, 0);
            Assert.Equal(9001, piece.code);
            Assert.Equal(10 + 3 * 4, piece.content); // 首 2 件 10，续 3 件每件 4
            // Area 8 has no area template and the default is NotShip, so the result is 9000.
            Assert.Equal(9000, ShipTemplateManager.EstimateShip(new List<(string, long)> { ("1_Sku_A", 1) }, 8, 0).code);

            var (webId, typeId, channel) = TestDb.Shop();
            var productId = ((Product)ProductManager.Insert(NewProduct(channel.ID, "w", "W1"), webId, typeId).content).ID; // 重量 0.5
            // The default template switches to weight pricing and Ship, so area 8 now uses it.
            ShipTemplateManager.Update(new ShipTemplate { Title = "ship", ShipTemplateType = ShipTemplateType.Weight, NoShipPriceType = NoShipPriceType.Ship, FirstEstimate = 1, FirstPrice = 5, AddEstimate = 1, AddPrice = 2 });
            var weight = ShipTemplateManager.EstimateShip(new List<(string, long)> { (productId + "_Sku_W1", 5) }, 8, 0);
            Assert.Equal(5 + 2 * 2, weight.content); // 2.5Kg：首重 1Kg 5，续 1.5Kg 按 2 个续重计
        }

        [Fact]
        public void ShipAreaTemplate_InsertValidatesAndMoves()
        {
            // An empty Area is refused before anything else about the row is checked.
            Assert.Equal("请选择配送区域", ShipAreaTemplateManager.Insert(new ShipAreaTemplate { Title = "a", Area = "", FirstEstimate = 1, AddEstimate = 1 }).showMessage);
            var now = TimeHelper.Now;
            var a = ShipAreaTemplateManager.Insert(new ShipAreaTemplate { Title = "a", Area = "C_1", FirstEstimate = 1, AddEstimate = 1, sortTime = now });
            var b = ShipAreaTemplateManager.Insert(new ShipAreaTemplate { Title = "b", Area = "C_2", FirstEstimate = 1, AddEstimate = 1, sortTime = now.AddHours(1) });
            long aId = ((ShipAreaTemplate)a.content).ID, bId = ((ShipAreaTemplate)b.content).ID;
            // Moving b with false swaps it with a: b takes now and a takes now+1 h.
            Assert.Equal(6001, ShipAreaTemplateManager.MoveOrderBy(bId, false, null).code);
            Assert.Equal(now, ShipAreaTemplateManager.GetModelbyId(bId).sortTime, TimeSpan.FromMilliseconds(1));
            Assert.Equal(now.AddHours(1), ShipAreaTemplateManager.GetModelbyId(aId).sortTime, TimeSpan.FromMilliseconds(1));
            // Resetting the order of both ids returns 7002.
            Assert.Equal(7002, ShipAreaTemplateManager.ResetOrder(new List<long> { aId, bId }).code);
        }

        [Fact]
        public void UserAddressConfig_InsertAndCopy()
        {
            var (webId, _, _) = TestDb.Shop();
            var field = new UserAddressConfig { Title = "城市", Name = "City", Pid = 1 };
            // Returns 10004, and Insert fills in field.ID, which the copy below uses.
            var r = UserAddressConfigManager.Insert(field, webId);
            Assert.Equal(10004, r.code);
            // The same Name again returns 10003.
            Assert.Equal(10003, UserAddressConfigManager.Insert(new UserAddressConfig { Title = "城市", Name = "City" }, webId).code);
            // A web id with no shop behind it returns 10001.
            Assert.Equal(10001, UserAddressConfigManager.Insert(new UserAddressConfig { Title = "邮编", Name = "ZipCode" }, webId + 50).code);

            Assert.Equal(5003, UserAddressConfigManager.CopyList(new List<long> { field.ID }).code);
            var rows = MySystemDataServiceBase<UserAddressConfig>.GetAllList(0);
            Assert.Equal(2, rows.Count);
            // The copy keeps the Name, so both rows read City.
            Assert.All(rows, m => Assert.Equal("City", m.Name));
        }

        [Fact]
        public void GridToResultJson_AppliesEachColumnsFunction()
        {
            // Each column carries a function that turns the entity into that cell's value.
            var grid = UIContextBase.SimpleGrid("Shop_ApiManager", "X")
                .AddGridColumn(new GridColumn("名称", "title", GridServiceFun.Creat<Product>(m => m.title.ToUpper())))
                .AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.Window, "修改", "Edit_ID", GridServiceFun.Creat<Product>(m => m.ID * 10), "edit", "ProductEdit?id={id}"));
            var json = JsonHelper.ToJsonString(grid.ToResultJson(2, 7, new List<Product> { new Product { ID = 3, title = "abc" } }));
            // Worked case: ID 3 gives Edit_ID 30 and "abc" gives "ABC"; the cells are keyed by the
            // column's field name, and page and total pass through unchanged.
            Assert.Equal("{\"page\":2,\"total\":7,\"rows\":[{\"id\":3,\"cell\":{\"title\":\"ABC\",\"Edit_ID\":30}}]}", json);
        }
    }
}
