/*
 * Keeps one global shipping-fee template in the database plus a cached copy, and combines it with
 * per-area templates to estimate freight for a cart. Update either inserts the template when no
 * row exists or edits the first row found, and both paths clear every cache key beginning
 * "ShipTemplate_" so the next GetConfigByCache reloads it. EstimateShip reads the cached template,
 * looks up the best enabled area template for the destination, and charges a first fee plus
 * ceiling-counted continuation fees by item count or by weight. The form validator sets both the
 * allowed input ranges and the fields an update carries over.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using static Lanravia.UIContextBase;

namespace Lanravia
{
    /// <summary>
    /// 物流运费模板管理类
    /// </summary>
    public class ShipTemplateManager
    {
        /// <summary>
        /// 物流运费模板缓存Key
        /// </summary>
        static string Command = "ShipTemplate";
        /// <summary>
        /// 获取全局简单配置缓存
        /// </summary>
        /// <returns></returns>
        public static ShipTemplate GetConfigByCache()
        {
            // The first template row is cached under "ShipTemplate_Cache_"; on a miss it is
            // reloaded from the database, and only a non-null row is cached, so an empty table is
            // queried again on every call.
            ShipTemplate model = CacheHelper.Get(Command + "_Cache_") as ShipTemplate;
            if (model == null)
            {
                model = GetModelbyAsc();
                if (model != null)
                {
                    CacheHelper.Set(Command + "_Cache_", model);
                }
            }
            // With no stored template, callers still get a usable object: count-based charging
            // that refuses destinations with no matching area template.
            if (model == null)
            {
                model = new ShipTemplate
                {
                    ShipTemplateType = ShipTemplateType.Number,
                    NoShipPriceType = NoShipPriceType.NotShip
                };
            }
            // Callers get the result of Clone() rather than the cached instance itself.
            return model.Clone();
        }
        #region 设置表单验证基类
        /// <summary>
        /// 获取表单验证器
        /// </summary>
        /// <param name="groupName">验证组</param>
        /// <returns></returns>
        public static FormValidator GetFormValidator(string groupName)
        {
            // These rules both drive the form and, through Check in Update, reject input: Title
            // 1–20 characters, both type fields non-empty (length 1 up to long.MaxValue), first
            // and continuation quantities 1–99999999, and the two fees 0–99999999. The radio and
            // select options come from the two dictionaries below.
            return SimpleFormValidator("基本设置", "ShipTemplateManager_GetBaseUpdate")
                .SetGroup(groupName)
                .AddFormValidatorItem(op => op.Creat("运费模板标题", "Title", DoNetControl.Input)
                    .SetDefaultValue("")
                    .SetOnShow("请输入运费模板标题，仅做显示使用", "请输入运费模板标题，仅做显示使用", "请输入运费模板标题")
                    .SetInputValidator(new InputValidator(FormValidType.StrLengthRange, "1", "20", "运费模板标题请输入20字符以内", true, true)))
                .AddFormValidatorItem(op => op.Creat("计费方式", "ShipTemplateType", DoNetControl.Radio)
                    .SetDefaultValue(string.Empty)
                    .SetParam(GetShipTemplateTypeList())
                    .SetOnShow("请选择计费方式", "请选择计费方式", "请选择计费方式")
                    .SetInputValidator(new InputValidator(FormValidType.StrLengthRange, "1", long.MaxValue.ToString(), "请选择计费方式", true, true)))
                .AddFormValidatorItem(op => op.Creat("无配送信息", "NoShipPriceType", DoNetControl.Select)
                    .SetDefaultValue(string.Empty)
                    .SetParam(GetNoShipPriceTypeList())
                    .SetOnShow("请选择不在预设配送区域时的操作，没有设置配送模板的统一使用本模板", "请选择不在预设配送区域时的操作", "请选择不在预设配送区域时的操作")
                    .SetInputValidator(new InputValidator(FormValidType.StrLengthRange, "1", long.MaxValue.ToString(), "请选择不在预设配送区域时的操作", true, true)))
                .AddFormValidatorItem(op => op.Creat("首件/首重(Kg)", "FirstEstimate", DoNetControl.Text)
                    .SetDefaultValue("")
                    .SetOnShow("请输入首次计算的件数/重量(Kg)，为件数时小数将舍去", "请输入首次计算的件数/重量(Kg)", "请输入首次计算的件数/重量(Kg)")
                    .SetInputValidator(new InputValidator(FormValidType.NumberRange, "1", "99999999", "首件/首重(Kg)只能输入1-99999999之间的数字", true, true)))
                .AddFormValidatorItem(op => op.Creat("运费", "FirstPrice", DoNetControl.Text)
                    .SetDefaultValue("")
                    .SetOnShow("请输入首次计算的运费(货币单位跟随全局)", "请输入首次计算的运费(货币单位跟随全局)", "请输入首次计算的运费(货币单位跟随全局)")
                    .SetInputValidator(new InputValidator(FormValidType.NumberRange, "0", "99999999", "运费只能输入0-99999999之间的数字", true, true)))
                .AddFormValidatorItem(op => op.Creat("续件/续重(Kg)", "AddEstimate", DoNetControl.Text)
                    .SetDefaultValue("")
                    .SetOnShow("请输入超出计算的件数/重量(Kg)，为件数时小数将舍去", "请输入超出计算的件数/重量(Kg)", "请输入超出计算的件数/重量(Kg)")
                    .SetInputValidator(new InputValidator(FormValidType.NumberRange, "1", "99999999", "续件/续重(Kg)只能输入1-99999999之间的数字", true, true)))
                .AddFormValidatorItem(op => op.Creat("续费", "AddPrice", DoNetControl.Text)
                    .SetDefaultValue("")
                    .SetOnShow("请输入超出计算的续费(货币单位跟随全局)", "请输入超出计算的续费(货币单位跟随全局)", "请输入超出计算的续费(货币单位跟随全局)")
                    .SetInputValidator(new InputValidator(FormValidType.NumberRange, "0", "99999999", "续费只能输入0-99999999之间的数字", true, true)))
                ;
        }
        /// <summary>
        /// 获取运费模板计费方式列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetShipTemplateTypeList()
        {
            // Keys are the enum member names produced by ToString(), and values are the display
            // labels; an enum member needs an entry here to appear as an option.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(ShipTemplateType.Number.ToString(), "按件数");
            dict.Add(ShipTemplateType.Weight.ToString(), "按重量");
            return dict;
        }
        /// <summary>
        /// 获取不在预设配送区域时的操作列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetNoShipPriceTypeList()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(NoShipPriceType.Ship.ToString(), "发货");
            dict.Add(NoShipPriceType.NotShip.ToString(), "不发货");
            return dict;
        }
        #endregion
        #region 设置基本配置信息

        /// <summary>
        /// 设置物流运费模板基本基础配置
        /// 非系统会话调用(必填：Title)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Update(ShipTemplate model)
        {
            ResultModel result = new ResultModel(Command);
            // A null model fails with code 1000 before any validation runs.
            if (model == null)
                result.Set(false, 1000, "获取信息失败！");
            else
            {
                // Validation against group "1" produces the result; a failed check is returned as
                // is, without touching the database.
                result = GetFormValidator("1").Check(model, false);
                if (result.success)
                {
                    result.Set(Command);
                    // Only one template is managed: whether GetModelbyAsc finds a row decides
                    // between inserting (codes 1002/1003) and updating that row (codes 2001/2002).
                    ShipTemplate oldmodel = GetModelbyAsc();
                    if (oldmodel == null)
                    {
                        // For count-based charging, quantities are whole items, so fractional
                        // input is floored, e.g. a FirstEstimate of 2.7 becomes 2; weight-based
                        // templates keep their decimals.
                        if (model.ShipTemplateType == ShipTemplateType.Number)
                        {
                            model.FirstEstimate = Math.Floor(model.FirstEstimate);
                            model.AddEstimate = Math.Floor(model.AddEstimate);
                        }
                        model.AddTime = TimeHelper.Now;
                        model.AddIp = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIp = model.AddIp;
                        // Insert reports the new ID; any value not above zero counts as failure,
                        // and the cache is left untouched.
                        model.ID = ShipTemplateServices.Insert(model);
                        if (model.ID > 0)
                        {
                            RemoveCache();
                            result.Set(true, 1002, "操作成功！", model);
                        }
                        else
                            result.Set(false, 1003, "操作失败！");
                    }
                    else
                    {
                        // On update, the stored row is changed in place from the submitted model
                        // using the validator's item list, and the flooring check then uses the
                        // row's type after that change.
                        UI.SetChangeValue(oldmodel, model, GetFormValidator("1").GetFormValidatorItemArray());
                        if (oldmodel.ShipTemplateType == ShipTemplateType.Number)
                        {
                            oldmodel.FirstEstimate = Math.Floor(oldmodel.FirstEstimate);
                            oldmodel.AddEstimate = Math.Floor(oldmodel.AddEstimate);
                        }
                        oldmodel.LastTime = TimeHelper.Now;
                        oldmodel.LastIp = IPUrlHelper.GetIP();
                        // The cache is cleared only after the write succeeds, so a failed update
                        // leaves the previously cached template in force.
                        if (ShipTemplateServices.Update(oldmodel))
                        {
                            RemoveCache();
                            result.Set(true, 2001, "操作成功！", oldmodel);
                        }
                        else
                            result.Set(false, 2002, "操作失败！");
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 清空缓存
        /// </summary>
        private static void RemoveCache(bool isReset = false)
        {
            // Clearing by the prefix "ShipTemplate_" also covers the "ShipTemplate_Cache_" entry
            // read by GetConfigByCache.
            CacheHelper.RemoveStart(Command + "_");
        }
        #endregion

        #region 获取全局配置信息
        /// <summary>
        /// 按ID获取物流运费模板基本基础配置
        /// </summary>
        /// <returns></returns>
        public static ShipTemplate GetModelbyId(long ID)
        {
            return ShipTemplateServices.GetModelbyId(ID);
        }
        /// <summary>
        /// 获取物流运费模板基本基础配置
        /// </summary>
        /// <returns></returns>
        public static ShipTemplate GetModelbyAsc()
        {
            // Asks for one row ordered by ID and returns it, or null when the table is empty;
            // Update and GetConfigByCache both use this row as the single template.
            var list = ShipTemplateServices.GetAllList(1, null, model => model.ID, false);
            if (list != null && list.Count > 0)
                return list[0];
            return null;
        }
        /// <summary>
        /// 获取最匹配的运费区域模板
        /// </summary>
        /// <param name="countryId"></param>
        /// <param name="provinceId"></param>
        /// <returns></returns>
        public static ShipAreaTemplate GetShipAreaModelbyEstimate(int countryId,int provinceId)
        {
            // Area is matched as comma-separated tokens, with a comma appended to both Area and
            // the sought token, so country 1 finds "C_1" in "C_1,P_12" but does not match "C_12".
            var where = MyExtensions.True<ShipAreaTemplate>();
            where = where.And(li => (li.Area + ",").Contains("C_" + countryId + ","));
            // The province must match only when the country has a non-empty province dictionary; a
            // null dictionary makes the ?. comparison false, so the country match alone is enough.
            if (ProvinceManager.GetDictionaryTo(countryId)?.Count > 0)
            {
                where = where.And(li => (li.Area + ",").Contains("P_" + provinceId + ","));
            }
            where = where.And(li => li.Status);
            // Only enabled templates (Status true) are considered; one row is requested, ordered
            // by sortTime and then by ID, and that row counts as the best match.
            var list = ShipAreaTemplateServices.GetAllList(1, where, new Dictionary<System.Linq.Expressions.Expression<Func<ShipAreaTemplate, object>>, bool> {
                {m=>m.sortTime,true },{m=>m.ID,true }
            });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <summary>
        /// 快速预估运费
        /// </summary>
        /// <returns></returns>
        public static ResultModel<decimal> EstimateShip(IList<(string sku,long num)> shoplist, int countryId, int provinceId)
        {
            ResultModel<decimal> result = new ResultModel<decimal>(Command, 0, false);
            ShipTemplate model = GetConfigByCache();
            ShipAreaTemplate shipAreaModel = GetShipAreaModelbyEstimate(countryId, provinceId);
            // An unmatched area is rejected with 9000 only when the global template says NotShip;
            // this check comes before the empty-cart check, so an empty cart sent to an
            // unsupported area also reports 9000.
            if (shipAreaModel == null && model.NoShipPriceType == NoShipPriceType.NotShip)
            {
                result.Set(false, 9000, "不支持的配送区域！", 0);
            }
            else if (shoplist==null || shoplist.Count==0)
            {
                result.Set(false, 9002, "您的购物车是空的！", 0);
            }
            else
            {
                // The global fees are the fallback; a matched area template replaces all four
                // values together, while ShipTemplateType always comes from the global template.
                decimal firstEstimate = model.FirstEstimate;
                decimal firstPrice = model.FirstPrice;
                decimal addEstimate = model.AddEstimate;
                decimal addPrice = model.AddPrice;
                if (shipAreaModel != null)
                {
                    firstEstimate = shipAreaModel.FirstEstimate;
                    firstPrice = shipAreaModel.FirstPrice;
                    addEstimate = shipAreaModel.AddEstimate;
                    addPrice = shipAreaModel.AddPrice;
                }
                if (model.ShipTemplateType == ShipTemplateType.Number)
                {
                    // Quantities from all cart lines are added together, and the long casts
                    // truncate any fractional part of the estimates.
                    long num = shoplist.Sum(m => m.num);
                    result.Set(true,9001, "计算结束！", EstimateShipNum(num, (long)firstEstimate, firstPrice, (long)addEstimate, addPrice));
                }
                else
                {
                    decimal weight = 0;
                    var skuList = shoplist.Select(m => m.sku);
                    // Cart entries identify SKUs as "{ProductId}_Sku_{Sku}", so the same key is
                    // rebuilt on each ProductSku row, both to load them in one query and to pair
                    // them back to cart lines.
                    IList<ProductSku> skuModels = BLL.ProductSkuManager.GetAllList(0, m => skuList.Contains(m.ProductId + "_Sku_" + m.Sku));
                    foreach (var item in shoplist)
                    {
                        ProductSku productSku = skuModels.FirstOrDefault(m => m.ProductId + "_Sku_" + m.Sku == item.sku);
                        if (productSku != null)
                        {
                            // Lines whose key has no matching ProductSku add no weight; the others
                            // add unit Weight times quantity, e.g. 0.4 kg × 3 = 1.2 kg.
                            weight += productSku.Weight * item.num;
                        }
                    }
                    result.Set(true,9001, "计算结束！", EstimateShipWeight(weight, firstEstimate, firstPrice, addEstimate, addPrice));
                }
            }
            return result;
        }
        /// <summary>
        /// 预估运费计算方法
        /// </summary>
        /// <param name="num"></param>
        /// <param name="firstEstimate"></param>
        /// <param name="firstPrice"></param>
        /// <param name="addEstimate"></param>
        /// <param name="addPrice"></param>
        /// <returns></returns>
        private static decimal EstimateShipNum(long num, long firstEstimate,decimal firstPrice, long addEstimate, decimal addPrice)
        {
            // Negative fees are clamped to zero; the first fee is charged even when num is zero or
            // below the first quantity.
            var res = Math.Max(firstPrice, 0);
            // Each started continuation block is charged in full, and a non-positive block size is
            // treated as 1 so the division never has a zero divisor. Example: first 1 item at 10,
            // then blocks of 2 at 5, with num 4: the excess of 3 leaves a remainder of 1, so 3/2+1
            // = 2 blocks and the fee is 10 + 10 = 20.
            if (num > firstEstimate)
            {
                if (addEstimate <= 0)
                    addEstimate = 1;
                if ((num - firstEstimate) % addEstimate != 0)
                    res += ((num - firstEstimate) / addEstimate + 1) * Math.Max(addPrice, 0);

                else
                    res += ((num - firstEstimate) / addEstimate) * Math.Max(addPrice, 0);
            }
            return res;
        }
        /// <summary>
        /// 预估运费计算方法
        /// </summary>
        /// <param name="weight"></param>
        /// <param name="firstEstimate"></param>
        /// <param name="firstPrice"></param>
        /// <param name="addEstimate"></param>
        /// <param name="addPrice"></param>
        /// <returns></returns>
        private static decimal EstimateShipWeight(decimal weight, decimal firstEstimate, decimal firstPrice, decimal addEstimate, decimal addPrice)
        {
            // This uses the same ceiling rule with decimals; Math.Floor is needed because decimal
            // division keeps the fraction. Example: first 1 kg at 8, then blocks of 0.5 kg at 2,
            // with weight 2.2: the excess of 1.2 leaves a remainder of 0.2, so Floor(2.4)+1 = 3
            // blocks and the fee is 8 + 6 = 14, while a weight of 2.0 gives exactly 2 blocks and
            // 12.
            decimal res = Math.Max(firstPrice, 0);
            if (weight > firstEstimate)
            {
                if (addEstimate <= 0)
                    addEstimate = 1;
                if ((weight - firstEstimate) % addEstimate != 0)
                    res += (Math.Floor((weight - firstEstimate) / addEstimate) + 1) * Math.Max(addPrice, 0);

                else
                    res += ((weight - firstEstimate) / addEstimate) * Math.Max(addPrice, 0);
            }
            return res;
        }
        #endregion
    }
}
