/*
 * Provides the admin-side and storefront business logic for product SKUs on top of
 * ProductSkuServices. It builds the admin list grid and the edit form. The same form definition
 * validates input in Insert and Update before the SKU-uniqueness and spec-value checks run. Each
 * successful write clears the SKU cache entries through RemoveCache. The lookup helpers and
 * reception lists wrap the services' GetAllList overloads. The reception variants always add a
 * Status == true filter, so storefront callers only ever see SKUs that are on the shelf.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using static Lanravia.UIContextBase;

namespace Lanravia.BLL
{
    /// <summary>
    /// 产品SKU 管理类
    /// </summary>
    public class ProductSkuManager
    {
        /// <summary>
        /// Shared prefix for grid action URLs ("ProductSkuList", "ProductSkuEdit?id={id}"), menu
        /// permission keys checked in GetGrid, the ResultModel tag and the cache key prefix;
        /// renaming it changes all of these at once.
        /// </summary>
        private static string Command = "ProductSku";

        #region 后台管理使用的列表和页面配置
        /// <summary>
        /// 获取列表页面配置
        /// </summary>
        /// <returns></returns>
        public static FlexiGrid GetGrid(long webId)
        {
            WebInfoManager.GetModelbyCacheId(webId);
            // Each column takes a per-row lambda; the product column falls back to an empty string
            // when the Product navigation is null, and Status is shown as 上架 for true and 下架 for
            // false.
            FlexiGrid grid = SimpleGrid("Shop_ApiManager", Command + "List")
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ProductSku>(m => m.ID),false, "left", 50))
                .AddGridColumn(new GridColumn("产品", "ProductId", GridServiceFun.Creat<ProductSku>(m => m.Product?.title ?? ""),false, "left", 200))
                .AddGridColumn(new GridColumn("Sku", "Sku", GridServiceFun.Creat<ProductSku>(m => m.Sku),false, "left", 200))
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<ProductSku>(m => m.Title),false, "left", 200))
                .AddGridColumn(new GridColumn("图片", "Image", GridServiceFun.Creat<ProductSku>(m => LinkHelper.GetImage("followtips", m.Image, m.Image, 56, 16, "")),false, "center", 60))
                .AddGridColumn(new GridColumn("重量(Kg)", "Weight", GridServiceFun.Creat<ProductSku>(m => m.Weight.ShowDecimal()),false, "center", 80))
                .AddGridColumn(new GridColumn("销售价(美元)", "Price", GridServiceFun.Creat<ProductSku>(m => m.Price.ShowDecimal()),false, "center", 80))
                .AddGridColumn(new GridColumn("市场价(美元)", "MarketPrice", GridServiceFun.Creat<ProductSku>(m => m.MarketPrice.ShowDecimal()),false, "center", 80))
                .AddGridColumn(new GridColumn("库存", "Stock", GridServiceFun.Creat<ProductSku>(m => m.Stock),false, "center", 80))
                .AddGridColumn(new GridColumn("状态", "Status", GridServiceFun.Creat<ProductSku>(m => m.Status ? "上架" : "下架"),false, "center", 50))
                .AddGridColumn(new GridColumn("更新时间", "LastTime", GridServiceFun.Creat<ProductSku>(m => m.LastTime.FormatTime()),false, "center", 120))
                .AddGridColumn(new GridColumn("更新IP", "LastIp", GridServiceFun.Creat<ProductSku>(m => m.LastIp),false, "center", 100));

            // Row and toolbar buttons depend on the signed-in admin; with no principal or no
            // UserModel, the grid is read-only and has no edit, add or delete actions.
            AuthorizeIdentity<PermissionsAdmin> principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (principal != null && principal.UserModel != null)
            {
                // Each action is gated separately by its own menu key (Command + "Edit", "Add",
                // "Delete"), so an admin may see delete without edit.
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Edit").success)
                {
                    // The edit button's value is the row ID, which fills the {id} placeholder in
                    // the "ProductSkuEdit?id={id}" target.
                    grid.AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.Button, "修改",
                        "Edit_ID", GridServiceFun.Creat<ProductSku>(m =>
                        {
                            return m.ID;
                        }),
                        "edit", Command + "Edit?id={id}", "", false, "center", 60));
                }
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton("Shop_Manager", GridButtonType.Url, "Add", "添加",
                      Command + "Add",
                      "add", " "));
                }
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Delete").success)
                {
                    // Delete is an Ajax button, unlike the URL-type Add button, so it posts
                    // without leaving the list page.
                    grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.Ajax, "Delete", "删除",
                        Command + "Delete",
                        "delete", " "));
                }

            }

            // The search bar offers a product dropdown filled from ProductManager for this webId,
            // text filters for Sku and Title, the same True/False status dictionary used by the
            // form, and a Min/Max stock range.
            grid.AddGridSearch(new GridSearch(DoNetControl.DropDownList, true, "ProductId", "请选择产品", ""
                , 0, ProductManager.GetDictionaryList(webId, 0L), ""))
                .AddGridSearch(new GridSearch(DoNetControl.TextBox, true, "Sku", "Sku", ""
                , 50, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.TextBox, true, "Title", "标签名", ""
                , 50, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.DropDownList, true, "Status", "请选择状态", ""
                , 0, GetStatusDictionary(), ""))
                .AddGridSearch(new GridSearch(DoNetControl.Num, true, "Min", "库存范围(小)", ""
                    , 10, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.Num, true, "Max", "库存范围(大)", ""
                    , 10, "", ""));
            return grid;
        }

        /// <summary>
        /// 获取页面表单元素配置
        /// </summary>
        /// <returns></returns>
        public static FormValidator GetFormValidator(long webId, bool isUpdate, string groupName)
        {
            // isUpdate only affects the product dropdown, which is disabled and read-only when
            // editing, so a SKU's product is chosen once at creation. Insert and Update both build
            // this validator with group "1", and Update also reuses its item list to decide what
            // to copy. Ranges enforced: product ID 1..int.MaxValue, so the empty default fails;
            // title 1-250 chars; Sku and spec value 1-50 chars; image path 1-200 chars; weight and
            // both prices 0.01-99999999, so zero is rejected; stock 0-99999999; status must be a
            // non-empty string.
            return SimpleFormValidator("基本信息", "ProductConfigGetFormValidator")
                 .SetGroup(groupName)
                .AddFormValidatorItem(op => op.Creat<ProductSku>("产品", m => m.ProductId, DoNetControl.DropDownList)
                    .SetDefaultValue("")
                    .SetParam(ProductManager.GetDictionaryList(webId, 0L))
                    .SetDisable(isUpdate)
                    .SetReadOnly(isUpdate)
                    .SetOnShow("请选择产品", "请选择产品", "请选择产品")
                    .SetInputValidator(new InputValidator(FormValidType.Int, "1", int.MaxValue.ToString(), "请选择产品")
                       ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("标题", m => m.Title, DoNetControl.TextBox)
                    .SetDefaultValue("")
                    .SetOnShow("请输入标题", "请输入标题", "标题不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.String, "1", 250.ToString(), "标题请输入1-250字符")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("Sku", m => m.Sku, DoNetControl.TextBox)
                    .SetDefaultValue("")
                    .SetOnShow("请输入Sku", "请输入Sku", "Sku不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.String, "1", 50.ToString(), "Sku请输入1-50字符")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("标签值", m => m.Value, DoNetControl.TextBox)
                    .SetDefaultValue("")
                    .SetOnShow("请输入标签值", "请输入标签值", "标签值不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.String, "1", 50.ToString(), "标签值请输入1-50字符")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("SKU图片", m => m.Image, DoNetControl.Photo)
                    .SetDefaultValue("")
                    .SetParam(@"{""Width"":400,""Height"":400,""Scale"":true}")
                    .SetOnShow("请上传SKU图片", "请上传SKU图片", "请上传SKU图片")
                    .SetInputValidator(new InputValidator(FormValidType.String, "1", 200.ToString(), "SKU图片地址长度应在1-200字符之间")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("重量(Kg)", m => m.Weight, DoNetControl.Decimal)
                    .SetDefaultValue("")
                    .SetOnShow("请输入重量(Kg)", "请输入重量(Kg)", "重量不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.Decimal, "0.01", "99999999", "重量请输入[0.01-99999999]之间的数字")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("市场价(美元)", m => m.MarketPrice, DoNetControl.Decimal)
                    .SetDefaultValue("")
                    .SetOnShow("请输入市场价(美元)", "请输入市场价(美元)", "市场价不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.Decimal, "0.01", "99999999", "市场价请输入[0.01-99999999]之间的数字")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("售价(美元)", m => m.Price, DoNetControl.Decimal)
                    .SetDefaultValue("")
                    .SetOnShow("请输入售价(美元)", "请输入售价(美元)", "售价不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.Decimal, "0.01", "99999999", "售价请输入[0.01-99999999]之间的数字")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("库存", m => m.Stock, DoNetControl.Num)
                    .SetDefaultValue("")
                    .SetOnShow("请输入库存", "请输入库存", "库存不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.Decimal, "0", "99999999", "库存请输入[0-99999999]之间的数字")
                    ))
                .AddFormValidatorItem(op => op.Creat<ProductSku>("状态", m => m.Status, DoNetControl.Radio)
                    .SetDefaultValue("")
                    .SetParam(GetStatusDictionary())
                    .SetOnShow("请选择状态", "请选择状态", "请选择状态")
                    .SetInputValidator(new InputValidator(FormValidType.StrLengthRange, "1", long.MaxValue.ToString(), "请选择状态")
                    ))
                ;
        }

        /// <summary>
        /// 获取数据字典
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetStatusDictionary()
        {
            // Keys come from bool.ToString(), so they are "True" and "False"; the grid search, the
            // form radio and the status column all rely on this same mapping.
            return new Dictionary<string, string>()
            {
                {true.ToString(), "上架" },
                {false.ToString(), "下架" }
            };
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Passes the "ProductSku_" prefix to CacheHelper.RemoveStart; it is called only after
            // a successful insert, update or delete.
            CacheHelper.RemoveStart(Command + "_");
        }

        #endregion

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static ResultModel Insert(ProductSku model, long webId)
        {
            // Result codes for insert: 1000 null model, 1001 duplicate Sku, 1004 duplicate spec
            // value, 1002 success, 1003 database failure; validation failures return the
            // validator's own result.
            var result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }
            // Validation returns its own ResultModel, which replaces the one built above;
            // Set(Command) is then applied to it so the later Set calls tag the same object.
            result = GetFormValidator(webId, false, "1").Check(model);
            if (!result.success)
            {
                return result;
            }
            result.Set(Command);
            // Uses the single-argument GetModelBySku, which ignores ProductId, so a Sku must be
            // unique across every product, not only within one.
            if (GetModelBySku(model.Sku) != null)
            {
                result.Set(false, 1001, "该Sku已存在！");
                return result;
            }

            // A spec value only has to be unique inside its own product; the same value under two
            // different products passes.
            if (GetModelBySpec(model.ProductId, model.Value) != null)
            {
                result.Set(false, 1004, "该规格值已存在！");
                return result;
            }

            // Last-change time and client IP are stamped on the model before it is saved, so they
            // are stored with the new row.
            model.LastTime = TimeHelper.Now;
            model.LastIp = IPUrlHelper.GetIP();
            // The services' Insert returns the new ID; any value of 0 or below is treated as
            // failure and the cache is left as it was.
            model.ID = ProductSkuServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                result.Set(true, 1002, "操作成功！", model);
                return result;
            }
            result.Set(false, 1003, "操作失败！");
            return result;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static ResultModel Update(ProductSku model, long webId)
        {
            // Result codes for update reuse 1001 and 1004 for duplicates and add 2000 null model,
            // 2002 not found, 2003 success, 2004 failure.
            var result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 2000, "获取信息失败！");
                return result;
            }
            // isUpdate is true here, so the product field is validated in its disabled state.
            result = GetFormValidator(webId, true, "1").Check(model);
            if (!result.success)
            {
                return result;
            }
            result.Set(Command);
            var existing = GetModelBySku(model.Sku);
            // A match on the record's own ID is not a conflict. For example, when editing ID 5 and
            // keeping Sku "A", the lookup returns ID 5 and passes; if ID 7 already owns "A", the
            // update fails with 1001.
            if (existing != null && existing.ID != model.ID)
            {
                result.Set(false, 1001, "该Sku已存在！");
                return result;
            }
            // The spec check uses the submitted ProductId and Value with the same self-exclusion
            // as the Sku check.
            existing = GetModelBySpec(model.ProductId, model.Value);
            if (existing != null && existing.ID != model.ID)
            {
                result.Set(false, 1004, "该规格值已存在！");
                return result;
            }
            // Existence is checked only after both duplicate checks, so a missing ID with a
            // clashing Sku reports 1001 rather than 2002.
            existing = GetModelbyId(model.ID);
            if (existing == null)
            {
                result.Set(false, 2002, "未找到该信息！");
                return result;
            }
            // Changes are applied onto the stored entity rather than saving the submitted model.
            // The form's item array is passed along, so the fields handled are the ones defined in
            // GetFormValidator.
            UI.SetChangeValue(existing, model, GetFormValidator(webId, true, "1").GetFormValidatorItemArray());
            existing.LastTime = TimeHelper.Now;
            existing.LastIp = IPUrlHelper.GetIP();
            // The returned data is the stored entity after the changes, with the new LastTime and
            // LastIp.
            if (ProductSkuServices.Update(existing))
            {
                RemoveCache();
                result.Set(true, 2003, "操作成功！", existing);
                return result;
            }
            result.Set(false, 2004, "操作失败！");
            return result;
        }

        /// <summary>
        /// 根据ID删除信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long id)
        {
            var result = new ResultModel(Command);
            // Deleting an ID that does not exist reports success (code 3000, data 0) without
            // touching the database or the cache, so repeated deletes do not fail.
            if (GetModelbyId(id) == null)
            {
                result.Set(true, 3000, "操作成功！", 0);
                return result;
            }
            if (ProductSkuServices.DeletebyId(id))
            {
                RemoveCache();
                result.Set(true, 3002, "操作成功！");
                return result;
            }
            result.Set(false, 3003, "操作失败！");
            return result;
        }

        /// <summary>
        /// 根据ID列表批量删除
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            var result = new ResultModel(Command);
            // A null or empty list is rejected with 4000 before any database call.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！");
                return result;
            }
            // The whole list goes to the services in one call; the result is a single success or
            // failure, with no per-ID detail.
            if (ProductSkuServices.DeleteList(idlist))
            {
                RemoveCache();
                result.Set(true, 4004, "操作成功！");
                return result;
            }
            result.Set(false, 4005, "操作失败！");
            return result;
        }

        /// <summary>
        /// 根据ID、站点和栏目类型获取
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="webId"></param>
        /// <param name="webInfoChannelTypeId"></param>
        /// <returns></returns>
        public static ProductSku GetModelbyId(long ID, long webId, long webInfoChannelTypeId)
        {
            // Matches the ID only when the SKU's product belongs to a channel with the given
            // WebInfoId and channel type, reached through Product.Channel. Only one row is
            // requested and the first is returned, or null.
            var models = GetAllList(1, li => li.ID == ID && li.Product.Channel.WebInfoId == webId 
            && li.Product.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
            if (models != null && models.Count > 0)
            {
                return models[0];
            }
            return null;
        }

        /// <summary>
        /// 根据ID获取(软删除无效)
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ProductSku GetModelbyId(long ID)
        {
            // Looks up by ID alone, with no site or channel check.
            return ProductSkuServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 根据SKU获取产品标签(软删除无效)
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        public static ProductSku GetModelBySku(string sku)
        {
            // Searches all products; ordering by ID with isDesc left false makes the result
            // deterministic if duplicates ever exist.
            var models = GetAllList(1, m => m.Sku == sku, m => m.ID);
            if (models != null && models.Count > 0)
            {
                return models[0];
            }
            return null;
        }

        /// <summary>
        /// 根据SKU获取产品标签(软删除无效)
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="sku"></param>
        /// <returns></returns>
        public static ProductSku GetModelBySku(long productId, string sku)
        {
            // Same as the overload above but restricted to one product; Insert and Update do not
            // use it for their uniqueness check.
            var models = GetAllList(1, m => m.ProductId == productId && m.Sku == sku, m => m.ID);
            if (models != null && models.Count > 0)
            {
                return models[0];
            }
            return null;
        }

        /// <summary>
        /// 根据产品ID和SKU规格值获取产品标签(软删除无效)
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="specValue"></param>
        /// <returns></returns>
        public static ProductSku GetModelBySpec(long productId, string specValue)
        {
            // Backs the per-product spec uniqueness rule in Insert and Update.
            var models = GetAllList(1, m => m.ProductId == productId && m.Value == specValue, m => m.ID);
            if (models != null && models.Count > 0)
            {
                return models[0];
            }
            return null;
        }

        /// <summary>
        /// 根据产品ID获取当前 SKU规格值中最低价 (软删除无效)
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public static ProductSku GetMinPriceModelByProductId(long productId)
        {
            // Orders the product's SKUs by Price with isDesc false and takes the first row. This
            // lookup does not filter on Status, so an off-shelf SKU can be returned.
            var models = GetAllList(1, m => m.ProductId == productId, m => m.Price);
            if (models != null && models.Count > 0)
            {
                return models[0];
            }
            return null;
        }

        /// <summary>
        /// 根据产品ID获取产品规格列表 (软删除无效)
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllListByProductId(long productId)
        {
            // Passes 0 as the count, unlike the single-row lookups that pass 1. Unlike
            // GetMinPriceModelByProductId, it keeps only SKUs whose Status is true.
            return GetAllList(0, m => m.ProductId == productId && m.Status, m => m.ID);
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllList(int pageSize, int pageIndex, out long doCount,
            Expression<Func<ProductSku, object>> linqOrder = null, bool isDesc = false,
            Expression<Func<ProductSku, bool>> linqWhere = null)
        {
            // Thin pass-through; doCount is filled by the services' paging call.
            return ProductSkuServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllList(int pageSize, int pageIndex, out long doCount,
            Dictionary<Expression<Func<ProductSku, object>>, bool> linqOrder,
            Expression<Func<ProductSku, bool>> linqWhere = null)
        {
            // Dictionary-order variant: each key is a sort expression paired with a bool flag;
            // note the services take the order before the filter here.
            return ProductSkuServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllList(int count = 0, Expression<Func<ProductSku, bool>> linqWhere = null,
            Expression<Func<ProductSku, object>> linqOrder = null, bool isDesc = false)
        {
            // Default list overload used by all lookup helpers in this class; every argument is
            // forwarded unchanged.
            return ProductSkuServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllList(int count, Expression<Func<ProductSku, bool>> linqWhere, Dictionary<Expression<Func<ProductSku, object>>, bool> linqOrder)
        {
            // Same as above with multi-key ordering.
            return ProductSkuServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 配合视图 -- 统计数量
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<ProductSku, bool>> linqWhere = null)
        {
            // A null filter is forwarded as is to the services' count.
            return ProductSkuServices.GetCount(linqWhere);
        }

        #region 接口

        /// <summary>
        /// 获取上架的列表(验证 参数)(软删除无效)
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetReceptionAllList(int count, Expression<Func<ProductSku, bool>> linqWhere, Expression<Func<ProductSku, object>> linqOrder, bool isDesc)
        {
            // A null filter becomes an always-true predicate so that And below has an expression
            // to extend.
            linqWhere = linqWhere ?? MyExtensions.True<ProductSku>();
            // Default sort is by ID; the direction still comes from the caller's isDesc.
            linqOrder = linqOrder ?? (model => model.ID);
            // Adding the on-shelf condition after any caller filter means off-shelf SKUs can never
            // be returned through this method, whatever linqWhere says.
            linqWhere = linqWhere.And(li => li.Status == true);
            return ProductSkuServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获取上架的列表(验证 参数)(软删除无效)
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetReceptionAllList(int count, Expression<Func<ProductSku, bool>> linqWhere,
        Dictionary<Expression<Func<ProductSku, object>>, bool> linqOrder = null)
        {
            linqWhere = linqWhere ?? MyExtensions.True<ProductSku>();
            // Default ordering is LastTime then ID, both flagged true; a caller-supplied
            // dictionary replaces both keys entirely.
            linqOrder = linqOrder ?? new Dictionary<Expression<Func<ProductSku, object>>, bool>() { { model => model.LastTime, true }, { model => model.ID, true } };
            // Same forced Status == true condition as the single-order overload.
            linqWhere = linqWhere.And(li => li.Status == true);
            return ProductSkuServices.GetAllList(count, linqWhere, linqOrder);
        }

        #endregion

        #region 接口(分页)

        /// <summary>
        /// Paged storefront list: same null defaults, default LastTime/ID ordering and forced
        /// on-shelf filter as the dictionary overload above, with doCount filled by the services'
        /// paging call.
        /// </summary>
        public static IList<ProductSku> GetReceptionAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ProductSku, bool>> linqWhere = null, Dictionary<Expression<Func<ProductSku, object>>, bool> linqOrder = null)
        {
            linqWhere = linqWhere ?? MyExtensions.True<ProductSku>();
            linqOrder = linqOrder ?? new Dictionary<Expression<Func<ProductSku, object>>, bool>() { { model => model.LastTime, true}, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.Status == true);
            // The services' paged overload takes the order before the filter, so the arguments are
            // swapped compared with this method's parameters.
            return ProductSkuServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        #endregion
    }
}
