/*
 * Builds the admin product grid and runs create, update, delete, reorder and lookup of Product
 * records, passing every query and write on to ProductServices. Insert and Update validate the
 * product form and turn the posted spec data into ProductSku rows. They reject Sku or spec values
 * repeated within the product, or Sku values already held by other stored SKUs, before saving.
 * Every successful write except UpdateClicks calls RemoveCache, which drops each cache entry whose
 * key starts with "Product_", including the ones built by GetColumnList and GetDictionaryList.
 * Ordering uses sortTime with ID as tie-breaker: MoveOrderBy swaps or nudges sortTime against one
 * neighbour, ResetOrder rewrites it in one-second steps, and the prev/next and reception queries
 * read it back, with reception queries always adding Status == true to the caller's filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.Models;
using Lanravia.Enum;
using static Lanravia.UIContextBase;

namespace Lanravia.BLL
{
    /// <summary>
    /// 数据接口管理类
    /// </summary>
    public class ProductManager
    {
        /// <summary>
        /// 标识
        /// </summary> 
        private static string Command = "Product";

        /// <summary>
        /// 获得列表
        /// </summary>
        public static FlexiGrid GetGrid(long webId, long webTypeId)
        {
            // Loaded once, before the grid is built, so the channel and title cell lambdas below
            // share this dictionary keyed by channel ID instead of querying for each row.
            var channelList = GetChannelList(webId);
            // The site record is passed to CommonMvc.GetWebUrl so channel and product links in the
            // cells point into this site.
            var web = WebInfoManager.GetModelbyCacheId(webId);

            // The data route is Command + "List/" + webTypeId, so for webTypeId 5 it is
            // "ProductList/5"; every switch, button and action route below uses the same "/" +
            // webTypeId suffix, which keeps the grid's actions scoped to one channel type.
            var grid = SimpleGrid("Shop_ApiManager", Command + "List/" + webTypeId.ToString())
            .SetUsePager(true)
            .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<Product>((m) => { return m.ID; }), false, "left", 50, false, false))
            .AddGridColumn(new GridColumn("分类", "channelId", GridServiceFun.Creat<Product>((m) => {
                // A product whose channelId is not in channelList gets an empty category cell
                // rather than an error.
                var str = "";
                if (channelList.ContainsKey(m.channelId))
                {
                    var _model = channelList[m.channelId];
                    // The category cell links to the channel's own page on the site, opening in a
                    // new window.
                    str = LinkHelper.GetLink(_model.Title, CommonMvc.GetWebUrl(web, "", _model.Url), "_blank", "", "", "");
                }
                return str;
            }), false, "center", 100, false, false))
            .AddGridColumn(new GridColumn("名称", "title", GridServiceFun.Creat<Product>((m) =>
            {
                var str = "";
                // When the channel is known, the title links to the product's detail page, built
                // from the channel's ChildUrl pattern, the channelId and the product ID.
                if (channelList.ContainsKey(m.channelId))
                {
                    var _model = channelList[m.channelId];
                    str = LinkHelper.GetLink(m.title, CommonMvc.GetWebUrl(web, "", CommonMvc.GetChildUrl(_model.ChildUrl, m.channelId, m.ID)), "_blank", "", "", "");
                }
                else
                {
                    // Without a known channel no detail URL can be built, so the title is shown as
                    // plain text.
                    str = m.title;
                }
                return str;
            }), false, "left", 200, false, false))
            .AddGridColumn(new GridColumn("图片", "image", GridServiceFun.Creat<Product>((m) =>
            {
                // The image column renders from the same m.image value passed in both link
                // positions, at 56 by 16.
                return LinkHelper.GetImage("followtips", m.image, m.image, 56, 16);
            }), false, "center", 60, false, false))
            .AddGridColumn(new GridColumnSwitch("Shop_ApiManager", "推荐", "isTop", GridServiceFun.Creat<Product>((m) => { return m.isTop; }), Command + "IsTop/" + webTypeId.ToString(), "", false, 60, false))
            .AddGridColumn(new GridColumnSwitch("Shop_ApiManager", "状态", "Status", GridServiceFun.Creat<Product>((m) => { return m.Status; }), Command + "Status/" + webTypeId.ToString(), "", false, 60, false))
            .AddGridColumn(new GridColumn("阅读", "clicks", GridServiceFun.Creat<Product>((m) => { return m.clicks; }), false, "center", 50, false, false))
            .AddGridColumn(new GridColumn("出售", "saleCount", GridServiceFun.Creat<Product>((m) => { return m.saleCount; }), false, "center", 50, false, false))
            .AddGridColumn(new GridColumn("排序", "sortTime", GridServiceFun.Creat<Product>((m) => { return TimeHelper.FormatTime(m.sortTime); }), false, "center", 120, false, false));
            // When no admin principal or user model is present, none of the permission-gated move,
            // edit, add, reset or delete controls are added.
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // The move buttons need the Edit permission for this type, checked under the menu key
            // "ProductEdit_" + webTypeId.
            if (principal != null && principal.UserModel != null && AdminHelper.CheckMenus(principal.UserModel, Command + "Edit_" + webTypeId.ToString()).success)
            {
                // Both move buttons post to the same Move route; only the constant each lambda
                // returns differs (false here, true for the up button), which lines up with the
                // move flag of MoveOrderBy.
                grid.AddGridColumnButton(new GridColumnButton("Shop_ApiManager", GridColumnButtonType.提交式, "下移", "moveDown", GridServiceFun.Creat<Product>((m) => { return false; }), "layui-btn-moveDown", Command + "Move/" + webTypeId.ToString(), "", false, "center", 80, false, false));
                grid.AddGridColumnButton(new GridColumnButton("Shop_ApiManager", GridColumnButtonType.提交式, "上移", "moveUp", GridServiceFun.Creat<Product>((m) => { return true; }), "layui-btn-moveUp", Command + "Move/" + webTypeId.ToString(), "", false, "center", 80, false, false));
            }

            // Audit columns for creation time and IP; these are filled by Insert from
            // TimeHelper.Now and IPUrlHelper.GetIP.
            grid.AddGridColumn(new GridColumn("添加时间", "addTime", GridServiceFun.Creat<Product>((m) => { return TimeHelper.FormatTime(m.addTime); }), false, "center", 120, false, false))
            .AddGridColumn(new GridColumn("添加IP", "addIp", GridServiceFun.Creat<Product>((m) => { return m.addIp; }), false, "center", 100, false, false));
            // Audit columns for the last change, set by Insert to the add values and refreshed by
            // Update.
            grid.AddGridColumn(new GridColumn("更新时间", "lastTime", GridServiceFun.Creat<Product>((m) => { return TimeHelper.FormatTime(m.lastTime); }), false, "center", 120, false, false))
            .AddGridColumn(new GridColumn("更新IP", "lastIp", GridServiceFun.Creat<Product>((m) => { return m.lastIp; }), false, "center", 100, false, false));

            if (principal != null && principal.UserModel != null)
            {
                // Each button below needs its own permission, so a user may get edit without add
                // or delete.
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Edit_" + webTypeId.ToString()).success)
                {
                    // The edit dialog route carries an "{id}" placeholder that the grid fills from
                    // the row's Edit_ID value.
                    grid.AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.对话框式, "修改", "Edit_ID", GridServiceFun.Creat<Product>((m) => { return m.ID; }), "edit", Command + "Edit/" + webTypeId.ToString() + "?id={id}", "", false, "center", 60, false, false));
                }
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Add_" + webTypeId.ToString()).success)
                {
                    grid.AddGridButton(new GridButton("Shop_Manager", GridButtonType.按钮式, "Add", "添加", Command + "Add/" + webTypeId.ToString(), "add", " "));
                    // The reset-order button needs both the Add permission and the isDeBug flag
                    // from the cached web config.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.对话框式, "Order", "重置排序", Command + "ResetOrder/" + webTypeId.ToString(), "post", " "));
                    }
                }
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Delete_" + webTypeId.ToString()).success)
                {
                    // Delete posts the selected IDs to the Delete route, which DeleteList checks
                    // against the site and type before removing anything.
                    grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.对话框式, "Delete", "删除", Command + "Delete/" + webTypeId.ToString(), "delete", " "));
                }
            }
            // Search filters: channels of other types are listed but disabled, Status uses the
            // "False"/"True" keys from GetDisplayDictionary, and MinTime and MaxTime bound the add
            // time.
            grid.AddGridSearch(new GridSearch(DoNetControl.Chosen渲染式, true, "channelId", "请选择分类", "", 0, GetChannelChosenDisable(webId, webTypeId), ""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "title", "标题", "", 100, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.Chosen渲染式, true, "Status", "请选择状态", "", 0, GetDisplayDictionary(), ""))
                .AddGridSearch(new GridSearch(DoNetControl.时间控件, true, "MinTime", "添加时间", "", 100, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.时间控件, true, "MaxTime", "添加时间", "", 100, "", ""));
            return grid;
        }

        /// <summary>
        /// 获取验证框
        /// </summary>
        public static FormValidator GetFormValidator(long webId, long webInfoChannelTypeId, string groupName, string noId = "")
        {
            // Insert and Update call this with groupName "1"; the rules themselves live in
            // ProductConfigManager, keyed by site and channel type.
            return ProductConfigManager.GetFormValidator(webId, webInfoChannelTypeId, groupName, noId);
        }

        /// <summary>
        /// 获得是否显示
        /// </summary>
        public static Dictionary<string, string> GetDisplayDictionary()
        {
            // Keys are bool.ToString() output, "False" and "True", so a value chosen in a filter
            // or form can be parsed back as a bool.
            var dic = new Dictionary<string, string>();
            dic.Add(false.ToString(), "禁用");
            dic.Add(true.ToString(), "显示");
            return dic;
        }

        /// <summary>
        /// 获得新产品推荐显示
        /// </summary>
        public static Dictionary<string, string> GetIsNewReleasesDictionary()
        {
            // Same "False"/"True" key convention as GetDisplayDictionary.
            var dic = new Dictionary<string, string>();
            dic.Add(false.ToString(), "非新品推荐");
            dic.Add(true.ToString(), "新品推荐");
            return dic;
        }

        /// <summary>
        /// 获得所有分类
        /// </summary>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long webId, long channelTypeId)
        {
            IList<ChosenDisableModel> list = new List<ChosenDisableModel>();
            // The channel list returned here can hold channels of several types, which is why each
            // entry gets a Disabled flag below.
            var channellist = ChannelManager.GetAllChildList(webId, 0, null, false, false);
            if (channellist != null && channellist.Count > 0)
            {
                foreach (var m in channellist)
                {
                    // Indent prefix by depth: Leveled 1 gives "├-", and each further level adds
                    // "----", so Leveled 3 runs the loop for i = 1 and 2 and gives "├-" followed
                    // by eight dashes.
                    string str = "├-";
                    for (long i = 1; i < m.Leveled; i++)
                    {
                        str += "----";
                    }
                    // Only channels of the requested type can be chosen; the rest stay in the list
                    // as disabled entries so the tree still shows its structure.
                    if (m.WebInfoChannelTypeId == channelTypeId)
                    {
                        list.Add(new ChosenDisableModel
                        {
                            Value = m.ID.ToString(),
                            Title = str + m.Title,
                            Disabled = false
                        });
                    }
                    else
                    {
                        list.Add(new ChosenDisableModel
                        {
                            Value = m.ID.ToString(),
                            Title = str + m.Title,
                            Disabled = true
                        });
                    }
                }
            }
            // When ChannelManager returns null or no channels, an empty list is returned, not
            // null.
            return list;
        }

        /// <summary>
        /// 获得渠道列表
        /// </summary>
        public static Dictionary<long, Channel> GetChannelList(long webId)
        {
            // Channel type argument 0 is passed as is; GetGrid uses the result as a lookup from a
            // product's channelId to its channel.
            return ChannelManager.GetAllIDTitleByType(webId, 0);
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Clears every cache key starting with "Product_", so both the column list and every
            // per-site dictionary list are rebuilt on their next read.
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 获得所有字段，可用于判断sql注入
        /// </summary>
        public static Dictionary<string, string> GetColumnList()
        {
            // Cached under one fixed key; since RemoveCache clears it too, it is rebuilt by
            // reflection after each write.
            var list = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetColumnList_");
            if (list == null)
            {
                list = new Dictionary<string, string>();
                // Any exception during reflection is swallowed; the dictionary as filled so far is
                // still cached and returned.
                try
                {
                    // Public instance properties of Product, minus ID and Channel, each mapped to
                    // its own name, give a lookup of allowed column names.
                    System.Reflection.PropertyInfo[] props = typeof(Product).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (props != null)
                    {
                        foreach (var p in props)
                        {
                            if (p.Name != "ID" && p.Name != "Channel")
                            {
                                list[p.Name] = p.Name;
                            }
                        }
                    }
                }
                catch { }
                CacheHelper.Set(Command + "_GetColumnList_", list);
            }
            return list;
        }

        /// <summary>
        /// 新增
        /// </summary>
        public static ResultModel Insert(Product model, long webId, long webTypeId)
        {
            // m is returned on every path; the early exits below return it with their own codes.
            var m = new ResultModel(Command);
            if (model == null)
            {
                // Code 1000 is the null-model case; nothing else is checked.
                m.Set(false, 1000, "获取信息失败！", null);
                return m;
            }
            // The validator returns a new ResultModel, so m is replaced here and re-tagged with
            // Command only when the check passed.
            m = GetFormValidator(webId, webTypeId, "1", "").Check(model);//验证数据
            if (m.success)
            {
                m.Set(Command);
                //检测参数组验证是否合法
                var skuTable = new ProductSkuTableVueController();
				// The posted SpecData is parsed into one row per SKU; a null or empty result stops
				// the insert with code 1001 before any stamps are written.
				var specModel = skuTable.GetValue(model.SpecData);
                if (skuTable == null || specModel == null || specModel.Count == 0)
                {
                    m.Set(false, 1001, "规格数据不正确！", null);
                    return m;
                }
                // One add time and IP are taken here and reused for every SKU's LastTime and
                // LastIp and for the product's lastTime and lastIp, so all rows share the same
                // stamp.
                model.addTime = TimeHelper.Now;//加时间
                model.addIp = IPUrlHelper.GetIP();//加IP
                model.ProductSkuList = new List<ProductSku>();
				// CreatSpecList runs on the same skuTable instance after GetValue; only its first
				// entry's key is used, and with no entries the key stays "".
				var specList = skuTable.CreatSpecList();
                var firstSpec = new KeyValuePair<string, string>("", "");
                if (specList?.Count > 0)
                {
                    firstSpec = specList.ToList()[0];
                }
                //组合成产品规格对象
                foreach (var sku in specModel)
                {
                    // Stock, Status, Price, MarketPrice and Weight are read through .Value, so a
                    // row missing any of them throws InvalidOperationException instead of
                    // returning a result.
                    model.ProductSkuList.Add(new ProductSku()
                    {
                        Sku = sku.Sku,
						Stock = sku.Stock.Value,
                        Status = sku.Status.Value,
                        Image = sku.Image,
                        Price = sku.Price.Value,
                        MarketPrice = sku.MarketPrice.Value,
                        Weight = sku.Weight.Value,
                        Title = model.title + " " + sku.Keys.GetStringValue(firstSpec.Key),
                        Value = sku.Keys.GetStringValue(firstSpec.Key),
                        LastTime = model.addTime,
                        LastIp = model.addIp
                    });
                }
                // Stops at the first SKU that fails; m then holds that failure and is returned
                // without the duplicate checks or a save.
                foreach (var sku in model.ProductSkuList)
                {
                    m = ProductSkuManager.GetFormValidator(webId, true, "1").Check(sku);//验证数据
                    if (!m.success)
                    {
                        break;
                    }
                }
                if (m.success)
                {
                    m.Set(Command);
                    // Groups by the pair (Sku, number of rows with that Sku); for Skus A, B, A the
                    // keys are (A,2), (B,1), (A,2), so group (A,2) has a count over 1 and the
                    // insert fails with 11001.
                    if (model.ProductSkuList.GroupBy(x => (x.Sku, model.ProductSkuList.Count(y => y.Sku == x.Sku))).Where(x => x.Key.Item2 > 1).Count() > 0)
                    {
                        m.Set(false, 11001, "Sku值不可以重复！", null);
                        return m;
                    }
                    // The same test on Value rejects two SKUs with the same first-spec value, code
                    // 11002.
                    if (model.ProductSkuList.GroupBy(x => (x.Value, model.ProductSkuList.Count(y => y.Value == x.Value))).Where(x => x.Key.Item2 > 1).Count() > 0)
                    {
                        m.Set(false, 11002, "同产品规格值不可以重复！", null);
                        return m;
                    }
                    // skuList is a deferred projection of the new SKUs; any stored SKU with one of
                    // these Sku values fails the insert with 11003, since a new product owns no
                    // SKUs yet.
                    var skuList = model.ProductSkuList.Select(x => x.Sku);
                    if (ProductSkuManager.GetCount(x => skuList.Contains(x.Sku)) > 0)
                    {
                        m.Set(false, 11003, "Sku值已存在！", null);
                        return m;
                    }
                    // The last-change stamp starts equal to the add stamp.
                    model.lastTime = model.addTime;
                    model.lastIp = model.addIp;
                    // ProductServices.Insert returns the new ID; a value above zero counts as
                    // saved, and the model with its ID is returned as the result data.
                    model.ID = ProductServices.Insert(model);
                    if (model.ID > 0)
                    {
                        RemoveCache();
                        m.Set(true, 1002, "操作成功！", model);
                    }
                    else
                    {
                        m.Set(false, 1003, "操作失败！", null);
                    }
                }
            }
            return m;
        }

        /// <summary>
        /// 修改
        /// </summary>
        public static ResultModel Update(Product model, long webId, long webTypeId)
        {
            var m = new ResultModel(Command);
            if (model == null)
            {
                // Code 2000 is the null-model case for updates.
                m.Set(false, 2000, "获取信息失败！", null);
                return m;
            }
            m = GetFormValidator(webId, webTypeId, "1", "").Check(model);//验证数据
            if (m.success)
            {
                m.Set(Command);
                // The stored record must exist; its absence gives code 2002 before any SKU work is
                // done.
                var m1 = GetModelbyId(model.ID);//验证存在
                if (m1 == null)
                {
                    m.Set(false, 2002, "未找到该信息！", null);
                    return m;
                }
                // The stored record is copied into a fresh Product, and from here on m2, not the
                // posted model, is what gets saved; model is still read for the SKU titles.
                var m2 = m1.CopyToModel<Product>(new Product());
                UI.SetChangeValue(m2, model, GetFormValidator(webId, webTypeId, "1", "").GetFormValidatorItemArray(), null, true);
                //检测参数组验证是否合法
                var skuTable = new ProductSkuTableVueController();
				// Same spec data check as Insert, with the same code 1001.
				var specModel = skuTable.GetValue(model.SpecData);
                if (skuTable == null || specModel == null || specModel.Count == 0)
                {
                    m.Set(false, 1001, "规格数据不正确！", null);
                    return m;
                }
                // Only the last-change stamp is refreshed; it is shared by all rebuilt SKU rows
                // below.
                m2.lastTime = TimeHelper.Now;//加时间
                m2.lastIp = IPUrlHelper.GetIP();//加IP
                // The SKU list is rebuilt in full from the posted spec data, with each row bound
                // to m2.ID, replacing whatever list m2 held.
                m2.ProductSkuList = new List<ProductSku>();
				var specList = skuTable.CreatSpecList();
                var firstSpec = new KeyValuePair<string, string>("","");
                if (specList?.Count > 0)
                {
                    firstSpec = specList.ToList()[0];
                }
                //组合成产品规格对象
                foreach (var sku in specModel)
                {
                    m2.ProductSkuList.Add(new ProductSku()
                    {
                        ProductId = m2.ID,
                        Sku = sku.Sku,
						Stock = sku.Stock.Value,
                        Status = sku.Status.Value,
                        Image = sku.Image,
                        Price = sku.Price.Value,
                        MarketPrice = sku.MarketPrice.Value,
                        Weight = sku.Weight.Value,
                        Title = model.title + " " + sku.Keys.GetStringValue(firstSpec.Key),
                        Value = sku.Keys.GetStringValue(firstSpec.Key),
                        LastTime = m2.lastTime,
                        LastIp = m2.lastIp
                    });
                }
                foreach (var sku in m2.ProductSkuList)
                {
                    // Stops at the first SKU that fails, as in Insert.
                    m = ProductSkuManager.GetFormValidator(webId, true, "1").Check(sku);//验证数据
                    if (!m.success)
                    {
                        break;
                    }
                }
                if (m.success)
                {
                    m.Set(Command);
                    // Same in-product duplicate checks as Insert, codes 11001 and 11002.
                    if (m2.ProductSkuList.GroupBy(x => (x.Sku, m2.ProductSkuList.Count(y => y.Sku == x.Sku))).Where(x => x.Key.Item2 > 1).Count() > 0)
                    {
                        m.Set(false, 11001, "Sku值不可以重复！", null);
                        return m;
                    }
                    if (m2.ProductSkuList.GroupBy(x => (x.Value, m2.ProductSkuList.Count(y => y.Value == x.Value))).Where(x => x.Key.Item2 > 1).Count() > 0)
                    {
                        m.Set(false, 11002, "同产品规格值不可以重复！", null);
                        return m;
                    }
                    var skuList = m2.ProductSkuList.Select(x => x.Sku);
                    // SKUs owned by this product are excluded, so resubmitting a Sku the product
                    // already holds passes; only another product's SKU with the same value gives
                    // 11003.
                    if (ProductSkuManager.GetCount(x => x.ProductId != m2.ID && skuList.Contains(x.Sku)) > 0)
                    {
                        m.Set(false, 11003, "Sku值已存在！", null);
                        return m;
                    }
                    // ProductServices.Update returns a bool; on success the saved copy m2 is
                    // returned as the result data.
                    if (ProductServices.Update(m2))
                    {
                        RemoveCache();
                        m.Set(true, 2003, "操作成功！", m2);
                    }
                    else
                    {
                        m.Set(false, 2004, "操作失败！", null);
                    }
                }
            }
            return m;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static ResultModel DeletebyId(long webId, long webTypeId, long id)
        {
            var m = new ResultModel(Command);
            // A missing record reports success with code 3000 and data 0, so deleting an already
            // removed product is not an error.
            var m1 = GetModelbyId(id);//验证存在
            if (m1 == null)
            {
                m.Set(true, 3000, "操作成功！", 0);
                return m;
            }
            // A product with no loaded Channel skips the check; otherwise its channel must still
            // be in webId and webTypeId, or code 3001 is returned.
            if (m1.Channel != null)
            {
                if (m1.Channel.WebInfoId != webId || m1.Channel.WebInfoChannelTypeId != webTypeId)
                {
                    m.Set(false, 3001, "该信息已更改分类，请刷新后再试！", null);
                    return m;
                }
            }
            // Cache is only cleared when the delete reports success.
            if (ProductServices.DeletebyId(id))
            {
                RemoveCache();
                m.Set(true, 3002, "操作成功！", null);
            }
            else
            {
                m.Set(false, 3003, "操作失败！", null);
            }
            return m;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public static ResultModel DeleteList(long webId, long webTypeId, IList<long> idlist)
        {
            var m = new ResultModel(Command);
            // A null or empty ID list is rejected with 4000 before any query.
            if (idlist == null || idlist.Count == 0)
            {
                m.Set(false, 4000, "请选择要删除的信息！", null);
                return m;
            }
            // Looks for any requested product whose channel is outside this site and type; one
            // such product rejects the whole batch with 3001, while IDs not found or without a
            // channel do not block it.
            var reList = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && (li.Channel.WebInfoId != webId || li.Channel.WebInfoChannelTypeId != webTypeId));
            if (reList != null && reList.Count > 0)
            {
                m.Set(false, 3001, "部分信息已更改分类，请刷新后再试！", null);
                return m;
            }//验证不验证都可
            // All IDs in idlist are passed to the delete, not only those that matched the check
            // above.
            if (ProductServices.DeleteList(idlist))
            {
                RemoveCache();
                m.Set(true, 4004, "操作成功！", null);
            }
            else
            {
                m.Set(false, 4005, "操作失败！", null);
            }
            return m;
        }

        /// <summary>
        /// 移动排序
        /// </summary>
        public static ResultModel MoveOrderBy(long Id, long webId, long webInfoChannelTypeId, bool move, Expression<Func<Product, bool>> exp)
        {
            var m = new ResultModel(Command);
            // The scoped lookup treats a product outside this site and type as missing, giving
            // code 6000.
            var model = GetModelbyId(Id, webId, webInfoChannelTypeId);
            if (model == null)
            {
                m.Set(false, 6000, "获取信息失败！", null);
                return m;
            }
            if (exp == null)
            {
                // A null filter starts as an always-true predicate so the conditions below can be
                // chained with And.
                exp = MyExtensions.True<Product>();
            }
            // Neighbours are limited to products of the same site and channel type.
            exp = exp.And(li => li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);

            //----------------------移动开始-------------------------

            var oldSortTime = model.sortTime;
            IList<Product> olist = null;
            if (move)
            {
                // move true looks at rows with sortTime at or above the current one, move false at
                // or below; the two use opposite order flags so each takes a single row, the
                // nearest one in its direction.
                exp = exp.And(li => li.sortTime >= oldSortTime && li.ID != Id);
                olist = GetAllList(1, exp, new Dictionary<Expression<Func<Product, object>>, bool> { { x => x.sortTime, false }, { x => x.ID, false } });
            }
            else
            {
                exp = exp.And(li => li.sortTime <= oldSortTime && li.ID != Id);
                olist = GetAllList(1, exp, new Dictionary<Expression<Func<Product, object>>, bool> { { x => x.sortTime, true }, { x => x.ID, true } });
            }
            //----------------------移动结束-------------------------
            if (olist != null && olist.Count > 0)
            {
                // When the neighbour has the same sortTime, swapping would change nothing, so the
                // moved product is shifted by one second instead: both at 10:00:00 and move true
                // gives the product 10:00:01.
                if (model.sortTime == olist[0].sortTime)
                {
                    model.sortTime = model.sortTime.AddSeconds(move ? 1 : -1);
                }
                else
                {
                    // Otherwise the two values are swapped: product at 10:00:00 and neighbour at
                    // 10:05:00 become 10:05:00 and 10:00:00.
                    model.sortTime = olist[0].sortTime;
                    olist[0].sortTime = oldSortTime;
                }
                // Both rows go to one UpdateList call; in the tie case the neighbour is written
                // back unchanged.
                if (ProductServices.UpdateList(new List<Product> { model, olist[0] }))
                {
                    RemoveCache();
                    m.Set(true, 6001, "操作成功！", null);
                }
                else
                {
                    m.Set(false, 6002, "操作失败！", null);
                }
            }
            else
            {
                // No neighbour means the product is already at that end, so success is reported
                // without a write.
                m.Set(true, 6001, "操作成功！", null);
            }
            return m;
        }

        /// <summary>
        /// 重置排序
        /// </summary>
        public static ResultModel ResetOrder(long webId, long webTypeId, IList<long> idlist)
        {
            var m = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                // Code 7000 covers both an empty request here and no matching rows below.
                m.Set(false, 7000, "请选择要重置排序的信息！", null);
                return m;
            }
            // As in DeleteList, one requested product in another site or type rejects the whole
            // reset, here with 7001.
            var reList = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && (li.Channel.WebInfoId != webId || li.Channel.WebInfoChannelTypeId != webTypeId));
            if (reList != null && reList.Count > 0)
            {
                m.Set(false, 7001, "部分信息已更改分类，请刷新后再试！", null);
                return m;
            }//验证不验证都可
            // Loads only the requested products in this site and type, in sortTime then ID order;
            // that order alone decides the new values.
            var list = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webTypeId, new Dictionary<Expression<Func<Product, object>>, bool> { { x => x.sortTime, false }, { x => x.ID, false } });
            if (list == null || list.Count == 0)
            {
                m.Set(false, 7000, "请选择要重置排序的信息！", null);
                return m;
            }
            //----------------------移动开始-------------------------
            var sortTime = TimeHelper.Now;
            // Walks from the last row back: the last gets now and each earlier row one second
            // less, so three rows at 12:00:00 become list[2] 12:00:00, list[1] 11:59:59 and
            // list[0] 11:59:58, removing any ties.
            for (int i = list.Count; i > 0; i--)
            {
                list[i - 1].sortTime = sortTime;
                sortTime = sortTime.AddSeconds(-1);
            }
            if (ProductServices.UpdateList(list))
            {
                RemoveCache();
                m.Set(true, 7002, "操作成功！", null);
            }
            else
            {
                m.Set(false, 7003, "操作失败！", null);
            }
            //----------------------移动结束-------------------------
            return m;
        }

        /// <summary>
        /// 顶置按钮的修改
        /// </summary>
        public static ResultModel IsTop(long Id, long webId, long webInfoChannelTypeId, bool status)
        {
            var m = new ResultModel(Command);
            // Same scoped lookup and codes 6000 to 6002 as MoveOrderBy; only isTop is changed
            // before saving.
            var model = GetModelbyId(Id, webId, webInfoChannelTypeId);
            if (model == null)
            {
                m.Set(false, 6000, "获取信息失败！", null);
                return m;
            }
            model.isTop = status;
            if (ProductServices.Update(model))
            {
                RemoveCache();
                m.Set(true, 6001, "操作成功！", null);
            }
            else
            {
                m.Set(false, 6002, "操作失败！", null);
            }
            return m;
        }

        /// <summary>
        /// 状态按钮的修改
        /// </summary>
        public static ResultModel Status(long Id, long webId, long webInfoChannelTypeId, bool status)
        {
            var m = new ResultModel(Command);
            // Same pattern as IsTop, changing Status, which decides whether reception queries
            // include the product.
            var model = GetModelbyId(Id, webId, webInfoChannelTypeId);
            if (model == null)
            {
                m.Set(false, 6000, "获取信息失败！", null);
                return m;
            }
            model.Status = status;
            if (ProductServices.Update(model))
            {
                RemoveCache();
                m.Set(true, 6001, "操作成功！", null);
            }
            else
            {
                m.Set(false, 6002, "操作失败！", null);
            }
            return m;
        }


        /// <summary>
        /// 按Id查询
        /// </summary>
        public static Product GetModelbyId(long ID, long webId, long webInfoChannelTypeId)
        {
            // Takes at most one row matching the ID, site and type; null when the product is
            // outside them or absent.
            var list = GetAllList(1, li => li.ID == ID && li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 按Id查询
        /// </summary>
        public static Product GetModelbyId(long ID)
        {
            // Unscoped lookup by ID alone; Update and DeletebyId use it and do their own scope
            // checks.
            return ProductServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 阅读次数
        /// </summary>
        public static ResultModel UpdateClicks(long Id)
        {
            var m = new ResultModel(Command);
            // Any return above -1, including 0, counts as success; the cache is not cleared here.
            if (ProductServices.UpdateClicks(Id) > -1)
            {
                m.Set(true, 2001, "操作成功！", null);
            }
            else
            {
                m.Set(false, 2002, "操作失败！", null);
            }
            return m;
        }





        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总记录</param>
        /// <param name="linqWhere">表达式</param>
        /// <param name="linqOrder">排序表达式，不需要排序一定要传空值</param>
        /// <param name="isDesc">true降序，false升序</param>
        public static IList<Product> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Product, object>> linqOrder = null, bool isDesc = false, Expression<Func<Product, bool>> linqWhere = null)
        {
            // Pass-through to ProductServices; doCount receives the total match count for paging.
            return ProductServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总记录</param>
        /// <param name="linqWhere">表达式</param>
        /// <param name="linqOrder">排序表达式，不需要排序一定要传空值</param>
        public static IList<Product> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Product, object>>, bool> linqOrder, Expression<Func<Product, bool>> linqWhere = null)
        {
            return ProductServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取所有列表
        /// </summary>		
        /// <param name="count">条数，0为全部</param>
        /// <param name="linqWhere">表达式</param>
        /// <param name="linqOrder">排序表达式，不需要排序一定要传空值</param>
        /// <param name="isDesc">true降序，false升序</param>
        public static IList<Product> GetAllList(int count = 0, Expression<Func<Product, bool>> linqWhere = null, Expression<Func<Product, object>> linqOrder = null, bool isDesc = false)
        {
            // Pass-through; per its parameter notes, count 0 returns all rows.
            return ProductServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        /// 获取所有列表
        /// </summary>		
        /// <param name="count">条数，0为全部</param>
        /// <param name="linqWhere">表达式</param>
        /// <param name="linqOrder">排序表达式，不需要排序一定要传空值</param>
        public static IList<Product> GetAllList(int count, Expression<Func<Product, bool>> linqWhere, Dictionary<Expression<Func<Product, object>>, bool> linqOrder)
        {
            return ProductServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        public static long GetCount(Expression<Func<Product, bool>> linqWhere = null)
        {
            return ProductServices.GetCount(linqWhere);
        }

        /// <summary>
        /// 获得前台展示列表
        /// </summary>
        public static IList<TResult> GetReceptionGroupByList<TKey, TResult>(int count, Expression<Func<Product, bool>> linqWhere, Expression<Func<Product, TKey>> keySelector, Expression<Func<TKey, IEnumerable<Product>, TResult>> resultSelector, Expression<Func<TResult, object>> linqOrder, bool isDesc = false) where TResult : class
        {
            // A null filter becomes an always-true predicate so the Status filter can be added.
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Product>();
            }
            //过滤掉尚未发布的项
            linqWhere = linqWhere.And(li => li.Status == true);
            // linqOrder is compiled to a delegate before passing on, and a null order is passed on
            // as null.
            return ProductServices.GetGroupByList(count, linqWhere, keySelector, resultSelector, linqOrder?.Compile(), isDesc);
        }
        /// <summary>
        /// 获得前台展示列表
        /// </summary>
        public static IList<Product> GetReceptionAllList(int count, Expression<Func<Product, bool>> linqWhere, Expression<Func<Product, object>> linqOrder, bool isDesc)
        {
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Product>();
            }
            if (linqOrder == null)
            {
                // With no order given, rows are ordered by ID in the direction set by isDesc.
                linqOrder = model => model.ID;
            }
            //过滤掉尚未发布的项
            linqWhere = linqWhere.And(li => li.Status == true);
            return ProductServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        /// 获得前台展示列表
        /// </summary>
        public static IList<Product> GetReceptionAllList(int count, Expression<Func<Product, bool>> linqWhere, Dictionary<Expression<Func<Product, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Product>();
            }
            if (linqOrder == null)
            {
                // Default order is isTop, then sortTime, then ID, all flagged true, the same
                // default used by the paged overload and GetDictionaryList.
                linqOrder = new Dictionary<Expression<Func<Product, object>>, bool> { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            }
            //过滤掉尚未发布的项
            linqWhere = linqWhere.And(li => li.Status == true);
            return ProductServices.GetAllList(count, linqWhere, linqOrder);
        }
        /// <summary>
        /// 获得前台展示列表
        /// </summary>
        public static IList<Product> GetReceptionAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Product, bool>> linqWhere = null, Dictionary<Expression<Func<Product, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Product>();
            }
            if (linqOrder == null)
            {
                linqOrder = new Dictionary<Expression<Func<Product, object>>, bool> { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            }
            //过滤掉尚未发布的项
            linqWhere = linqWhere.And(li => li.Status == true);
            // doCount counts only published rows, since the Status filter is already part of
            // linqWhere.
            return ProductServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }


        /// <summary>
        /// 获取上一个信息
        /// </summary>
        public static Product GetPrevModel(long channelId, long Id, DateTime sortTime)
        {
            // Earlier means a smaller sortTime, or the same sortTime with a smaller ID: for the
            // current row (10:00, ID 5), (10:00, 4) qualifies and (10:00, 6) does not; only
            // published rows of the same channel count.
            var list = GetAllList(1, li => li.channelId == channelId && li.Status == true && li.ID != Id && (li.sortTime < sortTime || (li.sortTime == sortTime && li.ID < Id)), new Dictionary<Expression<Func<Product, object>>, bool> { { model => model.sortTime, true }, { model => model.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <summary>
        /// 获取下一个信息
        /// </summary>
        public static Product GetNextModel(long channelId, long Id, DateTime sortTime)
        {
            // Uses the same order flags as GetPrevModel but takes the last row instead of the
            // first, so it loads every later row (count 0) rather than one.
            var list = GetAllList(0, li => li.channelId == channelId && li.Status == true && li.ID != Id && (li.sortTime > sortTime || (li.sortTime == sortTime && li.ID > Id)), new Dictionary<Expression<Func<Product, object>>, bool> { { model => model.sortTime, true }, { model => model.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 获取上一个信息
        /// </summary>
        public static Product GetPrevModel(Product model)
        {
            // A null model gives null; otherwise the rules are those of the ID-based GetPrevModel.
            if (model == null)
            {
                return null;
            }
            var list = GetAllList(1, li => li.channelId == model.channelId && li.Status == true && li.ID != model.ID && (li.sortTime < model.sortTime || (li.sortTime == model.sortTime && li.ID < model.ID)), new Dictionary<Expression<Func<Product, object>>, bool> { { m => m.sortTime, true }, { m => m.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <summary>
        /// 获取下一个信息
        /// </summary>
        public static Product GetNextModel(Product model)
        {
            // Same as the ID-based GetNextModel, with its values read from the model.
            if (model == null)
            {
                return null;
            }
            var list = GetAllList(0, li => li.channelId == model.channelId && li.Status == true && li.ID != model.ID && (li.sortTime > model.sortTime || (li.sortTime == model.sortTime && li.ID > model.ID)), new Dictionary<Expression<Func<Product, object>>, bool> { { m => m.sortTime, true }, { m => m.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 获取上一个信息
        /// </summary>
        public static Product GetPrevTypeModel(Product model)
        {
            if (model == null)
            {
                return null;
            }
            // Reads model.Channel, so the model needs its Channel loaded; neighbours are any
            // published products of the same channel type, with no site filter.
            var typeId = model.Channel.WebInfoChannelTypeId;
            var list = GetAllList(1, li => li.Channel.WebInfoChannelTypeId == typeId && li.Status == true && li.ID != model.ID && (li.sortTime < model.sortTime || (li.sortTime == model.sortTime && li.ID < model.ID)), new Dictionary<Expression<Func<Product, object>>, bool> { { m => m.sortTime, true }, { m => m.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <summary>
        /// 获取下一个信息
        /// </summary>
        public static Product GetNextTypeModel(Product model)
        {
            if (model == null)
            {
                return null;
            }
            // Same type-wide scope as GetPrevTypeModel, taking the last row of the later set.
            var typeId = model.Channel.WebInfoChannelTypeId;
            var list = GetAllList(0, li => li.Channel.WebInfoChannelTypeId == typeId && li.Status == true && li.ID != model.ID && (li.sortTime > model.sortTime || (li.sortTime == model.sortTime && li.ID > model.ID)), new Dictionary<Expression<Func<Product, object>>, bool> { { m => m.sortTime, true }, { m => m.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 下拉框列表
        /// </summary>
        public static Dictionary<string, string> GetDictionaryList(long webId, long webInfoChannelTypeId)
        {
            // Cached per site and type, for example under "Product_GetDictionaryList_3_5" for
            // webId 3 and type 5, until RemoveCache runs.
            var dic = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetDictionaryList_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString());
            if (dic == null)
            {
                dic = new Dictionary<string, string>();
                Expression<Func<Product, bool>> exp = MyExtensions.True<Product>();
                // A type ID of 0 or less leaves the type unfiltered, listing products of every
                // type in the site.
                if (webInfoChannelTypeId > 0)
                {
                    exp = exp.And(m => m.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
                }
                exp = exp.And(m => m.Channel.WebInfoId == webId);

                var list = GetAllList(0, exp, new Dictionary<Expression<Func<Product, object>>, bool> { { m => m.isTop, true }, { m => m.sortTime, true }, { m => m.ID, true } });
                if (list != null && list.Count > 0)
                {
                    foreach (var m in list)
                    {
                        // Keys are product IDs as strings and values are titles, in the default
                        // reception order.
                        dic.Add(m.ID.ToString(), m.title);
                    }
                    // Only a non-empty result is cached, so a site or type with no products is
                    // queried again on every call.
                    CacheHelper.Set(Command + "_GetDictionaryList_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString(), dic);
                }
            }
            return dic;
        }
    }
}
