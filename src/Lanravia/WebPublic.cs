/*
 * Shapes storefront data into anonymous objects for the client side: cart rows, checkout order
 * forms, order item lists, order detail items with product links, the checkout payload and the
 * address picker. SKU stock is looked up with composite "ProductId_Sku" keys and capped by the
 * shop's MaxShopNumber. Shop settings are read through ShopConfigManager.GetConfigByCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 前台公共方法
    /// </summary>
    public class WebPublic
    {
        /// <summary>
        /// js配置数据信息
        /// </summary>
        /// <param name="obj">对象或数据</param>
        /// <returns>返回处理后的信息</returns>
        public static string GetJavaEscapeValue(object obj)
        {
            // Serializes obj to JSON, passes the JSON through UI.GetJavaEscapeValue, and places
            // the result between "eval('('+" and "+')')". The inner parentheses make a JSON object
            // parse as an expression rather than as a block.
            return "eval('('+" + UI.GetJavaEscapeValue(obj.Lanravia_ToJsonString()) + "+')')";
        }

        /// <summary>
        /// 显示购物车信息
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static object ShowShopcartList(IList<ShopCart> list)
        {
            if (list == null)
            {
                // A null cart yields null, not an empty sequence.
                return null;
            }
            // status is -1 when the item is off the shelf. Otherwise it is the stock only when
            // stock is below 50 and not above MaxShopNumber, else -1: with max 99, stock 30 gives
            // 30 and stock 80 gives -1. count caps stock at MaxShopNumber, so stock 200 with max
            // 99 gives 99. url appends the URL-encoded SKU as keyText. Select is deferred, so the
            // config is read when the sequence is enumerated.
            return list.Select(m => new
            {
                m.ID,
                m.ProductId,
                m.Number,
                m.Sku,
                m.ProductTitle,
                m.Price,
                m.MarketPrice,
                m.Image,
                m.Title,
                m.Value,
                status = m.Status == ShopCartStatus.Off ? -1 : (m.Stock < 50 && m.Stock <= ShopConfigManager.GetConfigByCache().MaxShopNumber ? m.Stock : -1),
                count = Math.Min(m.Stock, ShopConfigManager.GetConfigByCache().MaxShopNumber),
                errormsg = m.Status == ShopCartStatus.Off ? "Off the shelf" : (m.Status == ShopCartStatus.OutStock ? "Out stock" : ""),
                cstatus = (int)m.Status,
                url = m.ProductUrl + "?keyText=" + EncodingHelper.UrlEncode(m.Sku)
            });
        }

        /// <summary>
        /// 显示订单
        /// </summary>
        /// <param name="item">订单</param>
        /// <returns></returns>
        public static object ShowOrder(UserOrder item)
        {
            if (item != null)
            {
                // list nests the order's items through the item-list overload, without item IDs.
                return new
                {
                    item.CountryID,
                    item.ProvinceID,
                    item.City,
                    item.StreetAddress,
                    item.ZipCode,
                    item.PhoneCode,
                    item.Phone,
                    item.FirstName,
                    item.LastName,
                    item.Notes,
                    item.Email,
                    item.IsBill,
                    item.IsBillDifferent,
                    item.BillCountryID,
                    item.BillProvinceID,
                    item.BillCity,
                    item.BillStreetAddress,
                    item.BillPhoneCode,
                    item.BillPhone,
                    item.BillZipCode,
                    item.Subscribe,
                    item.SaveAddress,
                    item.TotalPrice,
                    item.ProductPrice,
                    item.ShipPrice,
                    item.ShipTips,
                    list = ShowOrder(item.UserOrderItemList)
                };
            }
            // A null order still produces every field name, filled with zeros, empty strings or
            // false and with a null list, so the client form gets the same shape either way.
            return new
            {
                CountryID = 0,
                ProvinceID = 0,
                City = "",
                StreetAddress = "",
                ZipCode = "",
                PhoneCode = "",
                Phone = "",
                FirstName = "",
                LastName = "",
                Notes = "",
                Email = "",
                IsBill = false,
                IsBillDifferent = false,
                BillCountryID = 0,
                BillProvinceID = 0,
                BillCity = "",
                BillStreetAddress = "",
                BillPhoneCode = "",
                BillPhone = "",
                BillZipCode = "",
                Subscribe = false,
                SaveAddress = false,
                TotalPrice = 0,
                ProductPrice = 0,
                ShipPrice = 0,
                ShipTips = "",
                list = ShowOrder((IList<UserOrderItem>)null)
        };
        }

        /// <summary>
        /// 显示订单列表
        /// </summary>
        /// <param name="list"></param>
        /// <param name="isShowId"></param>
        /// <returns></returns>
        public static object ShowOrder(IList<UserOrderItem> list, bool isShowId = false)
        {
            if (list == null)
            {
                // A null list returns null before any SKU lookup runs.
                return null;
            }
            var pidList = list != null ? list.Select(x => x.ProductId + "_" + x.Sku) : null;
            // Each item is keyed as ProductId + "_" + Sku, so product 12 with SKU "red" becomes
            // "12_red". One query then fetches the SKU rows whose key is in that set, and a null
            // result becomes an empty list.
            var stockList = ProductSkuManager.GetAllList(0, m => pidList.Contains(m.ProductId + "_" + m.Sku)) ?? new List<ProductSku>();

            // stock is the matching SKU's stock capped at MaxShopNumber, or 0 when no SKU row
            // matches; stock 7 with max 5 gives 5. This branch also emits the item id.
            if (isShowId)
                return list.Select(x => new
                {
                    id = x.ID,
                    pid = x.ProductId,
                    title = x.ProductTitle,
                    image = x.image,
                    marketPrice = x.marketPrice,
                    price = x.price,
                    sku = x.Sku,
                    ptitle = x.title,
                    pvalue = x.value,
                    num = x.number,
                    stock = Math.Min(stockList.FirstOrDefault(m => (m.ProductId + "_" + m.Sku) == (x.ProductId + "_" + x.Sku))?.Stock ?? 0, ShopConfigManager.GetConfigByCache().MaxShopNumber),
                    errormsg = x.status == ShopCartStatus.Off ? "Off the shelf" : (x.status == ShopCartStatus.OutStock ? "Out stock" : ""),
                    status = (int)x.status
                }); ;

            // Same projection without the id field; ShowOrder(UserOrder) uses this form for its
            // nested list.
            return list.Select(x => new
            {
                pid = x.ProductId,
                title = x.ProductTitle,
                image = x.image,
                marketPrice = x.marketPrice,
                price = x.price,
                sku = x.Sku,
                ptitle = x.title,
                pvalue = x.value,
                num = x.number,
                stock = Math.Min(stockList.FirstOrDefault(m => m.ProductId + "_" + m.Sku == x.ProductId + "_" + x.Sku)?.Stock ?? 0, ShopConfigManager.GetConfigByCache().MaxShopNumber),
                errormsg = x.status == ShopCartStatus.Off ? "Off the shelf" : (x.status == ShopCartStatus.OutStock ? "Out stock" : ""),
                status = (int)x.status
            }); ;
        }

        /// <summary>
        /// 显示订单
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static object ShowOrderDetail(IList<UserOrderItem> list)
        {
            var productIdList = list != null ? list.Select(x => x.ProductId) : null;
            // The items' product IDs feed one ProductManager query. Its result is read through ?.
            // below, so a null result gives each item the fallback URL.
            var prolist = ProductManager.GetAllList(0, m => productIdList.Contains(m.ID));

            // Each item's url points to its product page with the SKU attached, or to the fallback
            // link when its product is not found.
            return list == null ? null : list.Select(x => new
            {
                id = x.ID,
                pid = x.ProductId,
                title = x.ProductTitle,
                image = x.image,
                marketPrice = x.marketPrice,
                price = x.price,
                sku = x.Sku,
                ptitle = x.title,
                pvalue = x.value,
                num = x.number,
                url = GetProductUrl(prolist?.FirstOrDefault(p => p.ID == x.ProductId), x.Sku)
            });
        }

        /// <summary>
        /// Fills the channel's ChildUrl template by replacing {channelId} and {articleId}, so
        /// "/c/{channelId}/{articleId}" with channel 3 and product 40 becomes "/c/3/40". The result
        /// goes to IPUrlHelper.SetRequest with key "keyText" and the SKU, or "" for a null SKU.
        /// Without a product it returns LinkHelper.GetLinkUrl("").
        /// </summary>
        static string GetProductUrl(Product product, string sku)
        {
            if (product != null)
            {
                return IPUrlHelper.SetRequest(product.Channel.ChildUrl.Replace("{channelId}", product.channelId.ToString()).Replace("{articleId}", product.ID.ToString()), "keyText", sku ?? "");
            }
            return LinkHelper.GetLinkUrl("");
        }

        /// <summary>
        /// 显示订单
        /// </summary>
        /// <param name="user"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static object ShowReturnOrder(MemberUsers user, UserOrder item)
        {
            // These three cached shop settings are returned alongside the order;
            // IsBillMustWithShip keeps its capitalized name in the output.
            bool isBill = ShopConfigManager.GetConfigByCache().IsBill;
            bool IsBillMustWithShip = ShopConfigManager.GetConfigByCache().IsBillMustWithShip;
            bool isLoginBuy = ShopConfigManager.GetConfigByCache().IsLoginBuy;

            // orderInfo comes from ShowOrder, so a null order yields the empty form object.
            // userInfo is null for a null user, and otherwise holds only Email and Avatar.
            return new
            {
                orderInfo = ShowOrder(item),
                userInfo = user == null ? null : new
                {
                    user.Email,
                    user.Avatar
                },
                isBill,
                IsBillMustWithShip,
                isLoginBuy
            };
        }

        /// <summary>
        /// 显示地址
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static object ShowAddress(long userId)
        {
            var list = new List<UserAddress>();
            // A placeholder with ID 0 heads the list and renders as "Use a new address" before the
            // saved addresses.
            list.Add(new UserAddress { ID = 0 });
            list.Lanravia_AddRange(UserAddressManager.GetListbyLid(userId));
            var prolist = ProvinceManager.GetDictionaryTo(0);
            var countrylist = CountryManager.GetDictionaryToEn();
            // The first address flagged IsDefault supplies defaultId. When none is flagged,
            // defaultId is 0 and the placeholder is marked as default.
            var defaultId = list.FirstOrDefault(x => x.IsDefault)?.ID ?? 0;
            // A saved address gets a title such as "[Home]5 Main St Springfield,12345
            // Ohio,Canada(First Last)". The province name is looked up by ProvinceID and the
            // English country name by CountryID as a string. isDisabled is always false, and row
            // carries the editable fields.
            return list.Select(x => new
            {
                title = x.ID > 0 ? "[" + x.AsName + "]" + x.StreetAddress + " " + x.City + "," + x.ZipCode + " " + prolist.GetStringValue(x.ProvinceID) + "," + countrylist.GetStringValue(x.CountryID + "") + "(" + x.FirstName + " " + x.LastName + ")" : "Use a new address",
                x.ID,
                isDefault = x.ID == defaultId,
                isDisabled = false,
                row = new
                {
                    x.FirstName,
                    x.LastName,
                    x.AsName,
                    x.CountryID,
                    x.ProvinceID,
                    x.City,
                    x.StreetAddress,
                    x.ZipCode,
                    x.PhoneCode,
                    x.Phone
                }
            });
        }
    }
}
