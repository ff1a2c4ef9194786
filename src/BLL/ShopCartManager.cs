/*
 * Manages shopping carts for two kinds of user. A userId above zero means a signed-in user, whose
 * cart rows are stored through ShopCartServices and MySystemDataServiceBase. Any other userId is
 * an anonymous visitor, whose cart is JSON in the "UserShop" cookie and is also held for the
 * current request in HttpContext.Current.Items["UserShopSession"]. Insert adds to a quantity,
 * Update sets it, and both check the product, the sku and MaxShopNumber first. Every list read
 * goes through UpdateShopCart, which refreshes entries from live product and sku data and writes
 * them back. ConvertCookiesToDatabase moves the anonymous cart into a user's rows, and GetGrid
 * builds the admin listing.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.MySystemData;
using static Lanravia.UIContextBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using Lanravia.Models;
namespace Lanravia.BLL
{

    /// <summary>
    /// Static business layer for ShopCart records; every member is static, so there is no
    /// per-instance state beyond the shared Command prefix.
    /// </summary>
    public class ShopCartManager
    {
        /// <summary>
        /// One name is reused three ways: as the tag on every ResultModel, as the prefix of grid
        /// action names such as "ShopCartList" and "ShopCartDelete", and as the cache key prefix
        /// "ShopCart_" cleared by RemoveCache.
        /// </summary>
        static string Command = "ShopCart";

        #region 表格列表          


        /// <summary>
        /// Builds the admin FlexiGrid over "Shop_ApiManager" with paging on. It adds one column per
        /// cart field, a batch delete button only for permitted admins, and search fields for user,
        /// product, sku and title.
        /// </summary>
        public static FlexiGrid GetGrid(long webId)
        {
            WebInfoManager.GetModelbyCacheId(webId);
            // Each GridServiceFun lambda maps one ShopCart row to the value shown in its column;
            // the string passed before it is the field name the grid binds to.
            FlexiGrid grid = SimpleGrid("Shop_ApiManager", Command + "List")
               .SetUsePager(true).AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return m.ID;
               }), false, "left", 50, false, false, ""))

             .AddGridColumn(new GridColumn("用户", "UserId", GridServiceFun.Creat<ShopCart>(m =>
             {
                 return m.UserId;
             }), false, "left", 100, false, false, ""))

               .AddGridColumn(new GridColumn("产品", "ProductTitle", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return m.ProductTitle;
               }), false, "left", 200, false, false, ""))

             .AddGridColumn(new GridColumn("Sku", "Sku", GridServiceFun.Creat<ShopCart>(m =>
             {
                 return m.Sku;
             }), false, "left", 200, false, false, ""))

               .AddGridColumn(new GridColumn("名称", "Title", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return m.Title;
               }), false, "left", 200, false, false, ""))

               .AddGridColumn(new GridColumn("图片", "Image", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return LinkHelper.GetImage("followtips", m.Image, m.Image, 56, 16, "");
               }), false, "center", 60, false, false, ""))

               .AddGridColumn(new GridColumn("销售价(美元)", "Price", GridServiceFun.Creat<ShopCart>(m =>
               {
                   // Both price columns go through NumberHelper.ShowDecimal, so the grid shows
                   // formatted text rather than the raw decimal.
                   return NumberHelper.ShowDecimal(m.Price);
               }), false, "center", 80, false, false, ""))

               .AddGridColumn(new GridColumn("市场价(美元)", "MarketPrice", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return NumberHelper.ShowDecimal(m.MarketPrice);
               }), false, "center", 80, false, false, ""))

               .AddGridColumn(new GridColumn("数量", "Number", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return m.Number;
               }), false, "center", 80, false, false, ""))

               .AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return TimeHelper.FormatTime(m.AddTime);
               }), false, "center", 120, false, false, ""))

               .AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<ShopCart>(m =>
               {
                   return m.AddIp;
               }), false, "center", 100, false, false, ""));

            // The principal or its UserModel can be null when no admin is signed in; the grid is
            // still returned in that case, just without the delete button.
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (principal != null && principal.UserModel != null
                && AdminHelper.CheckMenus(principal.UserModel, Command + "Delete").success)
                grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.批量操作, "Delete", "删除", Command + "Delete", "delete", " "));

            // The UserId search loads options by ajax through UserSelectOneAjaxController. The
            // ProductId search uses a static dictionary from ProductManager.GetDictionaryList for
            // this webId.
            grid
             .AddGridSearch(new GridSearch(DoNetControl.下拉列表_编辑器Ajax, true, "UserId", "请选择用户", "", 0, typeof(UserSelectOneAjaxController).FullName, ""))
             .AddGridSearch(new GridSearch(DoNetControl.下拉列表_静态数据, true, "ProductId", "请选择产品", "", 0, ProductManager.GetDictionaryList(webId, 0L), ""))
              .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Sku", "Sku", "", 50, "", ""))
             .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Title", "标签名", "", 50, "", ""));
            return grid;
        }
        #endregion

        /// <summary>
        /// Removes every cache entry whose key starts with "ShopCart_". Successful writes call this
        /// so that cached reads elsewhere do not return a stale cart.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 添加找到一种存在，则修改，不存在则添加
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public static ResultModel Insert(long userId, long productId, string sku, long number)
        {
            // The result starts tagged with Command. Each exit path calls Set with a success flag,
            // a numeric code, a message and the data, and the caller reads those.
            ResultModel result = new ResultModel(Command, 0);
            // MaxShopNumber from the cached shop config bounds two things: the amount added in one
            // call, and the merged total when the entry already exists.
            long maxNumber = ShopConfigManager.GetConfigByCache().MaxShopNumber;
            //数量
            if (number < 1)
            {
                // A zero or negative amount is rejected before any lookup, with code 1000.
                result.Set(false, 1000, "加入购物车数量必须大于0！", null);
                return result;
            }
            else if (number > maxNumber)
            {
                // The message holds a {maxShopNumber} placeholder filled from the dictionary. For
                // example, with MaxShopNumber 99 and number 120, this returns code 10000 without
                // touching the cart.
                result.Set(false, 10000, new KeyValuePair<string, MyDictionary<string, object>>("购物车加购数量不能大于{maxShopNumber}！",
                    new MyDictionary<string, object> { { "{maxShopNumber}", maxNumber } }), null);
                return result;
            }
            //产品
            var productModel = ProductManager.GetModelbyId(productId);
            // A missing product and a missing sku both return 1001, and a disabled one of either
            // returns 1002, so the code alone does not show which level failed.
            if (productModel == null)
            {
                result.Set(false, 1001, "未找到对应的产品信息！", null);
                return result;
            }
            if (!productModel.Status)
            {
                result.Set(false, 1002, "该产品已下架！", null);
                return result;
            }
            //sku
            var skuModel = ProductSkuManager.GetModelBySku(productId, sku);
            // The sku must exist under this exact productId and be enabled before anything is
            // written.
            if (skuModel == null)
            {
                result.Set(false, 1001, "未找到对应的产品信息！", null);
                return result;
            }
            if (!skuModel.Status)
            {
                result.Set(false, 1002, "该产品已下架！", null);
                return result;
            }
            //购物车
            var shopCart = GetModelbyId(userId, productId, sku);

            //添加
            if (shopCart == null)
            {
                // No entry exists for this user, product and sku, so a new one is built.
                // FirstPrice and FirstMarketPrice keep the price at the time of adding, while
                // Price and MarketPrice are later refreshed by UpdateShopCart.
                shopCart = new ShopCart()
                {
                    UserId = userId,
                    ProductId = productId,
                    Sku = sku,
                    ProductTitle = productModel.title,
                    Value = skuModel.Value,
                    Title = skuModel.Title,
                    Image = skuModel.Image,
                    Number = number,
                    FirstPrice = skuModel.Price,
                    FirstMarketPrice = skuModel.MarketPrice,
                    MarketPrice = skuModel.MarketPrice,
                    Price = skuModel.Price,
                    AddTime = TimeHelper.Now,
                    AddIp = IPUrlHelper.GetIP(),
                };
                //登录添加
                if (userId > 0)
                {
                    // ShopCartServices.Insert returns the new key, and only a positive ID counts
                    // as success; on failure the result carries no data.
                    shopCart.ID = ShopCartServices.Insert(shopCart);
                    if (shopCart.ID > 0)
                    {
                        RemoveCache();
                        result.Set(true, 1003, "操作成功！", shopCart);
                    }
                    else
                        result.Set(false, 1004, "操作失败！", null);
                }
                else //未登录添加
                {
                    // Anonymous entries have no database key, so they get a generated number. This
                    // ID is what DeleteList matches on when removing by id from the cookie.
                    shopCart.ID = NumberHelper.RndDateTimeLongNum();
                    // The new entry goes to the front, so the newest item comes first. This
                    // matches the AddTime-descending order used for signed-in users.
                    var list = GetUserShopList(userId);
                    list.Insert(0, shopCart);
                    // The whole list is rewritten to the cookie and to the request cache, so a
                    // later read in the same request sees the new entry.
                    SetCookiesShop(list);
                    RemoveCache();
                    result.Set(true, 1003, "操作成功！", shopCart);
                }
            }
            else//修改
            {

                //加入后数量不能大于最大值
                if (shopCart.Number + number > maxNumber)
                {
                    // The existing quantity plus the new amount must stay within the limit. For
                    // example, existing 60 plus 50 with a maximum of 99 gives 110, which fails
                    // with 10001 and changes nothing.
                    result.Set(false, 10001, new KeyValuePair<string, MyDictionary<string, object>>("购物车每种产品数量不能大于{maxShopNumber}！",
                        new MyDictionary<string, object> { { "{maxShopNumber}", maxNumber } }), null);
                    return result;
                }
                //修改购物车基本信息
                shopCart.ProductTitle = productModel.title;
                // The descriptive fields are refreshed from the current sku, but the prices are
                // left as stored; UpdateShopCart decides when prices change.
                shopCart.Title = skuModel.Title;
                shopCart.Value = skuModel.Value;
                shopCart.Image = skuModel.Image;
                // Insert adds to the existing quantity, while Update overwrites it.
                shopCart.Number += number;

                if (userId > 0)
                {
                    // Update returns a bool; only true clears the cache and returns the entry.
                    if (ShopCartServices.Update(shopCart))
                    {
                        RemoveCache();
                        result.Set(true, 1003, "操作成功！", shopCart);
                    }
                    else
                        result.Set(false, 1004, "操作失败！", null);
                }
                else
                {
                    // The anonymous entry is found by ID and replaced in place, keeping its
                    // position; if it is not in the list it is added at the front.
                    var list = GetUserShopList(userId);
                    var thisModel = list.FirstOrDefault(m => m.ID == shopCart.ID);
                    if (thisModel == null)
                        list.Insert(0, shopCart);
                    else
                        list[list.IndexOf(thisModel)] = shopCart;
                    SetCookiesShop(list);
                    RemoveCache();
                    result.Set(true, 1003, "操作成功！", shopCart);
                }
            }

            return result;
        }

        /// <summary>
        /// 添加找到一种存在，则修改，不存在则添加
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        public static ResultModel Update(long userId, long Id, long productId, string sku, long number)
        {
            // Sets an absolute quantity for one cart entry, and creates the entry if none exists
            // for this user, product and sku.
            ResultModel result = new ResultModel(Command, 0);

            // A quantity below one means removal. For example, setting a line to 0 goes to
            // DeleteList with the same id, product and sku, and its result is returned as is.
            if (number < 1)
                return DeleteList(userId, Id, productId, sku);

            // Only the upper bound is checked here, because the lower bound was handled by the
            // removal branch above.
            long maxNumber = ShopConfigManager.GetConfigByCache().MaxShopNumber;
            //数量
            if (number > maxNumber)
            {
                result.Set(false, 10000, new KeyValuePair<string, MyDictionary<string, object>>("购物车加购数量不能大于{maxShopNumber}！",
                    new MyDictionary<string, object> { { "{maxShopNumber}", maxNumber } }), null);
                return result;
            }

            //产品数据
            var shopCart = GetModelbyId(userId, productId, sku);
            // An existing entry supplies the productId and sku used for the product and sku checks
            // below.
            if (shopCart != null)
            {
                productId = shopCart.ProductId;
                sku = shopCart.Sku;
            }
            // Product and sku validation uses the same codes as Insert (1001 missing, 1002
            // disabled).
            var productModel = ProductManager.GetModelbyId(productId);
            if (productModel == null)
            {
                result.Set(false, 1001, "未找到对应的产品信息！", null);
                return result;
            }
            if (!productModel.Status)
            {
                result.Set(false, 1002, "该产品已下架！", null);
                return result;
            }
            //sku
            var skuModel = ProductSkuManager.GetModelBySku(productId, sku);
            if (skuModel == null)
            {
                result.Set(false, 1001, "未找到对应的产品信息！", null);
                return result;
            }
            if (!skuModel.Status)
            {
                result.Set(false, 1002, "该产品已下架！", null);
                return result;
            }

            //添加
            if (shopCart == null)
            {
                // With no existing entry, Update inserts one using number as its starting
                // quantity, following the same signed-in and anonymous split as Insert.
                shopCart = new ShopCart()
                {
                    UserId = userId,
                    ProductId = productId,
                    Sku = sku,
                    ProductTitle = productModel.title,
                    Value = skuModel.Value,
                    Title = skuModel.Title,
                    Image = skuModel.Image,
                    Number = number,
                    FirstPrice = skuModel.Price,
                    FirstMarketPrice = skuModel.MarketPrice,
                    MarketPrice = skuModel.MarketPrice,
                    Price = skuModel.Price,
                    AddTime = TimeHelper.Now,
                    AddIp = IPUrlHelper.GetIP(),
                };
                //登录添加
                if (userId > 0)
                {
                    shopCart.ID = ShopCartServices.Insert(shopCart);
                    if (shopCart.ID > 0)
                    {
                        RemoveCache();
                        result.Set(true, 1003, "操作成功！", shopCart);
                    }
                    else
                        result.Set(false, 1004, "操作失败！", null);
                }
                else //未登录添加
                {
                    shopCart.ID = NumberHelper.RndDateTimeLongNum();
                    var list = GetUserShopList(userId);
                    list.Insert(0, shopCart);
                    SetCookiesShop(list);
                    RemoveCache();
                    result.Set(true, 1003, "操作成功！", shopCart);
                }

            }
            else//修改
            {
                //修改购物车基本信息
                shopCart.ProductTitle = productModel.title;
                shopCart.Title = skuModel.Title;
                shopCart.Value = skuModel.Value;
                shopCart.Image = skuModel.Image;
                // The quantity is replaced, not added. For example, existing 5 and number 3 leaves
                // 3. Update does no merged-total check, because number was already bounded above.
                shopCart.Number = number;
                if (userId > 0)
                {
                    if (ShopCartServices.Update(shopCart))
                    {
                        RemoveCache();
                        result.Set(true, 1003, "操作成功！", shopCart);
                    }
                    else
                        result.Set(false, 1004, "操作失败！", null);
                }
                else
                {
                    // As in Insert, the anonymous entry is replaced by ID in the shared list and
                    // the cookie is rewritten.
                    var list = GetUserShopList(userId);
                    var thisModel = list.FirstOrDefault(m => m.ID == shopCart.ID);
                    if (thisModel == null)
                        list.Insert(0, shopCart);
                    else
                        list[list.IndexOf(thisModel)] = shopCart;
                    SetCookiesShop(list);
                    RemoveCache();
                    result.Set(true, 1003, "操作成功！", shopCart);
                }

            }

            return result;
        }
        /// <summary>
        /// Merges the anonymous cookie cart into the rows of the given signed-in user. Entries are
        /// compared by a "productId_SKU_sku" key, so the same product with a different sku counts
        /// as a separate line.
        /// </summary>
        public static bool ConvertCookiesToDatabase(long userId)
        {
            // Passing 0 forces the cookie side whatever userId is, and the read also refreshes the
            // cookie entries through UpdateShopCart.
            var userShopList = GetUserShopList(0);
            if (userShopList != null && userShopList.Count > 0)
            {
                //数据库
                var hasIDList = userShopList.Select(x => x.ProductId + "_SKU_" + x.Sku);
                // Loads only the user's database rows whose product and sku key also appears in
                // the cookie cart.
                var list = GetAllList(0, m => m.UserId == userId && hasIDList.Contains(m.ProductId + "_SKU_" + m.Sku));
                if (list != null && list.Count > 0)
                {
                    // For a matched line the cookie copy wins, and its quantity replaces the
                    // stored one rather than adding to it. For example, database 4 and cookie 2
                    // gives 2.
                    foreach (var li in list)
                    {
                        var cookieItem = userShopList.FirstOrDefault(m => m.ProductId == li.ProductId && m.Sku == li.Sku);
                        li.ProductTitle = cookieItem.ProductTitle;
                        li.Title = cookieItem.Title;
                        li.Value = cookieItem.Value;
                        li.Image = cookieItem.Image;
                        li.Number = cookieItem.Number;
                    }
                    ShopCartServices.UpdateList(list);
                }

                // The keys are rebuilt from the matched database rows, so the cookie entries left
                // over are the lines the user does not have yet.
                hasIDList = list?.Select(x => x.ProductId + "_SKU_" + x.Sku) ?? new List<string>();
                var addModelList = userShopList.Where(m => !hasIDList.Contains(m.ProductId + "_SKU_" + m.Sku))?.ToList();
                if (addModelList != null && addModelList.Count > 0)
                {
                    foreach (var md in addModelList)
                    {
                        // Ownership moves to the signed-in user before the remaining cookie
                        // entries are inserted as new rows.
                        md.UserId = userId;
                    }
                    ShopCartServices.InsertList(addModelList);
                }
                // The cookie is emptied after the merge, so the anonymous cart is not applied
                // again on a later call. The method returns true on every path.
                SetCookiesShop(new List<ShopCart>());
            }
            return true;
        }
        /// <summary>
        /// Removes a single line by id or by its product and sku pair. Signed-in carts are changed
        /// in the database and anonymous carts in the cookie.
        /// </summary>
        public static ResultModel DeleteList(long userId, long id, long productId, string sku)
        {
            ResultModel result = new ResultModel(Command, 0);
            // With neither a positive id nor a full product and sku pair there is nothing to
            // match, and the call reports success (4004) without changing anything.
            if (id <= 0 && (productId <= 0 || string.IsNullOrEmpty(sku)))
            {
                result.Set(true, 4004, "操作成功！", null);
                return result;
            }

            if (userId > 0)
            {
                //判断无权限
                if (GetCount(m => m.UserId != userId && m.ID == id) > 0)
                {
                    result.Set(false, 4001, "您没有权限操作该信息，请刷新后再试！", null);
                    return result;
                }
                else if (MySystemDataServiceBase<ShopCart>.DeleteList(m => m.UserId == userId
                 && (m.ID == id || (m.ProductId == productId && m.Sku == sku))))
                {
                    // The delete predicate includes UserId == userId, so only this user's rows can
                    // match the id or the product and sku pair.
                    RemoveCache();
                    result.Set(true, 4004, "操作成功！", null);
                }
                else
                    result.Set(false, 4005, "操作失败！", null);
            }
            else
            {
                // The anonymous path works on the refreshed cookie list and always reports
                // success, even when nothing matched.
                var list = GetUserShopList(userId);
                if (list != null)
                {
                    // The loop walks backwards so that removing an item does not shift items that
                    // have not been visited yet.
                    for (var i = list.Count - 1; i > -1; i--)
                    {
                        if (list[i].ID == id
                            || (list[i].ProductId == productId && list[i].Sku == sku))
                        {
                            list.Remove(list[i]);
                        }
                    }
                    SetCookiesShop(list);
                }
                RemoveCache();
                result.Set(true, 4004, "操作成功！", null);
            }
            return result;
        }
        /// <summary>
        /// Empties the whole cart: a signed-in user's rows are deleted, and for an anonymous
        /// visitor the cookie is overwritten with an empty list.
        /// </summary>
        public static ResultModel DeleteList(long userId)
        {
            ResultModel result = new ResultModel(Command, 0);
            if (userId > 0)
            {

                if (MySystemDataServiceBase<ShopCart>.DeleteList(m => m.UserId == userId))
                {
                    RemoveCache();
                    result.Set(true, 4004, "操作成功！", null);
                }
                else
                    result.Set(false, 4005, "操作失败！", null);
            }
            else
            {
                SetCookiesShop(new List<ShopCart>());
                RemoveCache();
                result.Set(true, 4004, "操作成功！", null);
            }
            return result;
        }
        /// <summary>
        /// Finds one line by user, product and sku. The database query asks for one row, while the
        /// anonymous path searches the cookie list, and null means there is no such line.
        /// </summary>
        public static ShopCart GetModelbyId(long userId, long productId, string sku)
        {
            if (userId > 0)
            {
                var list = GetAllList(1, li => li.UserId == userId && li.ProductId == productId && li.Sku == sku);
                if (list != null && list.Count > 0)
                    return list[0];
                return null;
            }
            else
            {
                // This path goes through GetUserShopList, so the lookup also refreshes the
                // anonymous cart and rewrites it to the cookie.
                var list = GetUserShopList(userId);
                if (list == null)
                    return null;
                return list.FirstOrDefault(li => li.ProductId == productId && li.Sku == sku);
            }
        }

        /// <summary>
        /// Both paths pass the raw list through UpdateShopCart, which refreshes status, stock and
        /// data and saves them. The ?? ensures callers always get a list, never null. Signed-in
        /// rows come ordered by AddTime, newest first.
        /// </summary>
        public static IList<ShopCart> GetUserShopList(long userId)
        {
            //登录
            if (userId > 0)
                return UpdateShopCart(userId, GetAllList(0, m => m.UserId == userId, m => m.AddTime, true)) ?? new List<ShopCart>();
            else//未登录
                return UpdateShopCart(userId, GetCookiesShop()) ?? new List<ShopCart>();
        }

        /// <summary>
        /// Sums quantities, not lines. For example, two lines with 2 and 3 give 5.
        /// </summary>
        public static long GetNumber(long userId)
        {
            var list = GetUserShopList(userId);
            if (list == null)
                return 0;
            return list.Sum(m => m.Number);
        }

        /// <summary>
        /// Writes the full list as JSON to the "UserShop" cookie, expiring one year ahead, and
        /// stores the same list object in the request items for reuse.
        /// </summary>
        static void SetCookiesShop(IList<ShopCart> list)
        {
            CookieHelper.Set("UserShop", JsonHelper.ToJsonString(list), DateTime.Now.AddYears(1), true, true);
            Lanravia.HttpContext.Current.Items["UserShopSession"] = list;
        }

        static IList<ShopCart> GetCookiesShop()
        {
            // Within one request the cached list object is returned directly, so every caller in
            // that request reads and changes the same instance.
            if (Lanravia.HttpContext.Current.Items["UserShopSession"] != null)
            {
                return Lanravia.HttpContext.Current.Items["UserShopSession"] as IList<ShopCart>;
            }

            // A missing cookie is replaced by an empty string before parsing. If parsing yields
            // null, null is cached and returned, and GetUserShopList turns that into an empty
            // list.
            var cookieValue = CookieHelper.Get("UserShop", true) ?? "";
            var list = JsonHelper.StringToJson<IList<ShopCart>>(cookieValue);
            if (list != null)
            {
                long maxNumber = ShopConfigManager.GetConfigByCache().MaxShopNumber;
                // Null entries and non-positive quantities are dropped. UserId is forced to 0, and
                // quantities above the limit are clamped: a cookie line of 150 with a maximum of
                // 99 becomes 99.
                list = list.Where(m => m != null && m.Number > 0).ToList();
                foreach (var li in list)
                {
                    li.UserId = 0;
                    if (li.Number > maxNumber)
                        li.Number = maxNumber;
                }
            }
            Lanravia.HttpContext.Current.Items["UserShopSession"] = list;
            return list;
        }

        /// <summary>
        /// Refreshes each cart line against live product and sku data, sets Status and Stock, and
        /// saves the result. It returns null only when given null.
        /// </summary>
        private static IList<ShopCart> UpdateShopCart(long userId, IList<ShopCart> shopList)
        {
            if (shopList == null)
                return null;

            // Products and skus are loaded in two batch queries instead of one query per line.
            var proIdList = shopList.Select(m => m.ProductId);
            var proList = ProductManager.GetReceptionAllList(0, m => proIdList.Contains(m.ID));
            var skuValueList = shopList.Select(m => m.Sku);
            // This query filters product ids and sku values separately. The exact product and sku
            // pairing is applied in the loop below.
            var skuList = ProductSkuManager.GetAllList(0, m => proIdList.Contains(m.ProductId) && skuValueList.Contains(m.Sku));

            foreach (var li in shopList)
            {
                // Each line starts as Normal and can then be moved to Off (product or sku missing
                // or disabled) or OutStock.
                li.Status = ShopCartStatus.Normal;
                var pro = proList.FirstOrDefault(m => li.ProductId == m.ID);
                if (pro != null)
                {
                    // A signed-in or anonymous line takes the current product title only when the
                    // product changed after the line was added.
                    if (pro.lastTime > li.AddTime)
                    {
                        li.ProductTitle = pro.title;
                    }
                    // The product link comes from the channel's ChildUrl pattern, with {channelId}
                    // and {articleId} replaced by the product's channel and id.
                    li.ProductUrl = pro.Channel.ChildUrl.Replace("{channelId}", (pro.channelId.ToString() ?? "")).Replace("{articleId}", li.ProductId.ToString() ?? "");
                    if (!pro.Status)
                        li.Status = ShopCartStatus.Off;
                }
                else
                {
                    li.Status = ShopCartStatus.Off;
                }

                var sku = skuList.FirstOrDefault(m => m.ProductId == li.ProductId && m.Sku == li.Sku);
                if (sku != null)
                {
                    // Anonymous lines always take the current sku title, image, value and prices.
                    // Signed-in lines take them only when the sku changed after AddTime. For
                    // example, with AddTime 10:00 and sku LastTime 09:00, the stored price stays.
                    if (userId <= 0 || sku.LastTime > li.AddTime)
                    {
                        li.Title = sku.Title;
                        li.Image = sku.Image;
                        li.Value = sku.Value;
                        li.Price = sku.Price;
                        li.MarketPrice = sku.MarketPrice;
                    }
                    li.Stock = sku.Stock;
                    if (!sku.Status)
                        li.Status = ShopCartStatus.Off;
                    // OutStock is applied only when the line is not already Off. For example,
                    // Stock 2 with Number 3 on an enabled sku gives OutStock.
                    if (sku.Stock < li.Number && li.Status != ShopCartStatus.Off)
                        li.Status = ShopCartStatus.OutStock;
                }
                else
                {
                    li.Status = ShopCartStatus.Off;
                }
            }
            // The refreshed data is saved on every read: signed-in lines through UpdateList,
            // anonymous lines by rewriting the cookie.
            if (userId > 0)
                ShopCartServices.UpdateList(shopList);
            else
                SetCookiesShop(shopList);

            return shopList;
        }

        #region 删除操作  

        /// <summary>
        /// 根据编号删除
        /// </summary>

        public static ResultModel DeletebyId(long id)
        {
            // Removes one row by ID for any owner. An ID that is already gone counts as success
            // with code 3000, and the data is 0.
            ResultModel result = new ResultModel(Command, 0);
            if (GetModelbyId(id) == null)
            {
                result.Set(true, 3000, "操作成功！", 0);
                return result;
            }
            else if (ShopCartServices.DeletebyId(id))
            {
                RemoveCache();
                result.Set(true, 3002, "操作成功！", null);
            }

            else
                result.Set(false, 3003, "操作失败！", null);
            return result;
        }

        /// <summary>
        /// 根据ID批量删除
        /// </summary>



        public static ResultModel DeleteList(IList<long> idlist)
        {
            // Batch delete by row IDs with no owner filter, as used by the grid's delete button.
            // An empty or null list is rejected with 4000.
            ResultModel result = new ResultModel(Command, 0);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！", null);
                return result;
            }
            else if (ShopCartServices.DeleteList(idlist))
            {
                RemoveCache();
                result.Set(true, 4004, "操作成功！", null);
            }

            else
                result.Set(false, 4005, "操作失败！", null);
            return result;
        }
        #endregion

        #region 查部分
        /// <summary>
        /// 根据编号查询实体
        /// </summary>
        /// <param name="ID">编号</param>
        /// <returns></returns>
        public static ShopCart GetModelbyId(long ID)
        {
            // Plain lookup by row ID with no user check; the user-scoped overload above takes
            // product and sku instead.
            return ShopCartServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 根据条件查询实体集合（分页）
        /// </summary>
        /// <param name="pageSize">一页显示的条数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="linqOrder">Lambda表达式（排序）</param>
        /// <param name="linqWhere">Lambda表达式（查询条件）</param>
        /// <param name="isDesc">true倒序|false正序</param>
        /// <param name="doCount">总条数</param>
        /// <returns></returns>
        public static IList<ShopCart> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ShopCart, object>> linqOrder = null, bool isDesc = false, Expression<Func<ShopCart, bool>> linqWhere = null)
        {
            // Paged query; doCount receives the total row count matched by linqWhere, and pageSize
            // and pageIndex select the slice.
            return MySystemDataServiceBase<ShopCart>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 根据条件查询实体集合（分页）
        /// </summary>
        /// <param name="pageSize">一页显示的条数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="linqOrder">Lambda表达式（排序）,linqDesc多个是否倒叙仅关联到linqOrder</param>
        /// <param name="linqWhere">Lambda表达式（查询条件）</param>
        /// <param name="doCount">总条数</param>
        /// <returns></returns>
        public static IList<ShopCart> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ShopCart, object>>, bool> linqOrder, Expression<Func<ShopCart, bool>> linqWhere = null)
        {
            // Same paged query, but the dictionary allows several sort keys, each with its own
            // descending flag.
            return MySystemDataServiceBase<ShopCart>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }


        /// <summary>
        /// 取前几条（显示所有时count=0）
        /// </summary>
        /// <param name="count">取出前几条</param>
        /// <param name="linqWhere">Lambda表达式（查询条件）</param>
        /// <param name="linqOrder">Lambda表达式（排序）</param>
        /// <param name="isDesc">是否倒序</param>
        /// <returns></returns>
        public static IList<ShopCart> GetAllList(int count = 0, Expression<Func<ShopCart, bool>> linqWhere = null, Expression<Func<ShopCart, object>> linqOrder = null, bool isDesc = false)
        {
            // The cart code above calls this with count 0 for all matching rows, and with count 1
            // to fetch a single line.
            return MySystemDataServiceBase<ShopCart>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 取前几条（显示所有时count=0）
        /// </summary>
        /// <param name="count">取出前几条</param>
        /// <param name="linqWhere">Lambda表达式（查询条件）</param>
        /// <param name="linqOrder">Lambda表达式（排序）,linqDesc多个是否倒叙仅关联到linqOrder</param>
        /// <returns></returns>
        public static IList<ShopCart> GetAllList(int count, Expression<Func<ShopCart, bool>> linqWhere, Dictionary<Expression<Func<ShopCart, object>>, bool> linqOrder)
        {
            // Unpaged form with several sort keys, each with its own descending flag.
            return MySystemDataServiceBase<ShopCart>.GetAllList(count, linqWhere, linqOrder);
        }
        #endregion

        #region 总条数 
        /// <summary>
        /// 条数
        /// </summary>
        /// <param name="linqWhere">查询条件</param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<ShopCart, bool>> linqWhere = null)
        {
            // DeleteList uses this count to detect an id owned by another user before it deletes.
            return MySystemDataServiceBase<ShopCart>.GetCount(linqWhere);
        }

        #endregion
    }

}
