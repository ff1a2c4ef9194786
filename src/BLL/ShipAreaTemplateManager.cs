/*
 * Builds the admin grid and form for shipping-area templates, the country/province tree behind the
 * area picker, and the create, update, delete and ordering operations over
 * ShipAreaTemplateServices. The area codes written by GetAreaList ("C_…" and "P_…") are what the
 * Area field stores and what the grid's Area column decodes back into country names. Insert and
 * Update check the model with GetFormValidator("1") before writing. Each write that succeeds calls
 * RemoveCache, which clears every cache key starting with "ShipAreaTemplate_". Display order is
 * held in sortTime: MoveOrderBy swaps it with one neighbour, and ResetOrder spreads the selected
 * rows one second apart.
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
    /// 配送区域管理模板
    /// </summary>
    public class ShipAreaTemplateManager
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        static string Command = "ShipAreaTemplate";

        /// <summary>
        /// 获取表格
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static FlexiGrid GetGrid(long webId)
        {
            // Loaded once per grid build and captured by the Area column's lambda. Lookups use the
            // text after "C_", so the keys are country IDs as strings.
            var countryNames = CountryManager.GetDictionaryToEn();
            FlexiGrid grid = UIContextBase.SimpleGrid("Shop_ApiManager", Command + "List")
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ShipAreaTemplate>(m => m.ID), false, "left", 50))
                .AddGridColumn(new GridColumn("备注说明", "Title", GridServiceFun.Creat<ShipAreaTemplate>(m => m.Title)))
                .AddGridColumn(new GridColumn("区域", "Area", GridServiceFun.Creat<ShipAreaTemplate>(m =>
                {
                    // Area is a comma-separated list of codes such as "C_3,P_7". Only "C_" codes
                    // whose country ID is in the dictionary produce output. Province codes are
                    // skipped, and so is the root "C_0" unless the dictionary has a key "0". For
                    // example, "C_3,P_7" renders as the name of country 3 followed by a trailing
                    // comma.
                    string v = "";
                    foreach (var item in m.Area.Split(','))
                    {
                        if (item.StartsWith("C_")&&countryNames.ContainsKey(item.Substring(2)))
                        {
                            v += countryNames.GetStringValue(item.Substring(2)) + ",";
                        }
                    }
                    return v;
                }), false, GridColumn.Center, 200))
                .AddGridColumn(new GridColumn("首件/首重(Kg)", "FirstEstimate", GridServiceFun.Creat<ShipAreaTemplate>(m => m.FirstEstimate)))
                .AddGridColumn(new GridColumn("运费", "FirstPrice", GridServiceFun.Creat<ShipAreaTemplate>(m => m.FirstPrice)))
                .AddGridColumn(new GridColumn("续件/续重(Kg)", "AddEstimate", GridServiceFun.Creat<ShipAreaTemplate>(m => m.AddEstimate)))
                .AddGridColumn(new GridColumn("续费", "AddPrice", GridServiceFun.Creat<ShipAreaTemplate>(m => m.AddPrice)))
                .AddGridColumn(new GridColumn("状态", "Status", GridServiceFun.Creat<ShipAreaTemplate>(m => m.Status ? "启用" : "禁用"), false, GridColumn.Center, 50))
                .AddGridColumn(new GridColumn("排序", "sortTime", GridServiceFun.Creat<ShipAreaTemplate>(m => m.sortTime.FormatTime()), false, GridColumn.Center, 120));
            // The principal can be null, and so can its UserModel. Each block that adds a button
            // checks both before calling CheckMenus, so callers without a principal get a
            // read-only grid.
            var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (identity != null && identity.UserModel != null && AdminHelper.CheckMenus(identity.UserModel, Command + "Edit").success)
            {
                // Each move button carries a constant value, false for down and true for up. This
                // value reaches the Move action as MoveOrderBy's move flag.
                grid.AddGridColumnButton(new GridColumnButton("Shop_ApiManager", GridColumnButtonType.Action, "下移", "moveDown", GridServiceFun.Creat<ShipAreaTemplate>(m => false), "layui-btn-moveDown", Command + "Move", "", false, GridColumn.Center, 80));
                grid.AddGridColumnButton(new GridColumnButton("Shop_ApiManager", GridColumnButtonType.Action, "上移", "moveUp", GridServiceFun.Creat<ShipAreaTemplate>(m => true), "layui-btn-moveUp", Command + "Move", "", false, GridColumn.Center, 80));
            }
            grid.AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<ShipAreaTemplate>(m => m.AddTime.FormatTime()), false, GridColumn.Center, 120))
                .AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<ShipAreaTemplate>(m => m.AddIp), false, GridColumn.Center, 100));

            grid.AddGridColumn(new GridColumn("更新时间", "LastTime", GridServiceFun.Creat<ShipAreaTemplate>(m => m.LastTime.FormatTime()), false, GridColumn.Center, 120))
                .AddGridColumn(new GridColumn("更新IP", "LastIp", GridServiceFun.Creat<ShipAreaTemplate>(m => m.LastIp), false, GridColumn.Center, 100));

            if (identity != null && identity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Edit").success)
                {
                    grid.AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.Edit, "修改", "Edit_ID", GridServiceFun.Creat<ShipAreaTemplate>(m => m.ID), "edit", Command + "Edit?id={id}", "", false, GridColumn.Center, 60));
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton("Shop_Manager", GridButtonType.Add, "Add", "添加", Command + "Add", "add", " "));
                    // The reset-order button appears only in debug mode, and only for users who
                    // also hold the Add permission.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.Post, "Order", "重置排序", Command + "ResetOrder", "post", " "));
                    }
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.Post, "Delete", "删除", Command+"Delete", "delete", " "));
                }
            }

            // These are the search filters. The status options come from GetDisplayDictionary,
            // whose keys are "False" and "True". The province select gets no options here.
            grid.AddGridSearch(new GridSearch(DoNetControl.Select2, true, "CountryID", "请选择国家/地区", "", 0, CountryManager.GetDictionaryToEn()))
                .AddGridSearch(new GridSearch(DoNetControl.Select2, true, "ProvinceID", "请选择省/地区"))
                .AddGridSearch(new GridSearch(DoNetControl.Select2, true, "Status", "请选择状态", "", 0, GetDisplayDictionary()));

            return grid;
        }
        /// <summary>
        /// 获取表单验证器
        /// </summary>
        /// <returns></returns>
        public static FormValidator GetFormValidator(string groupName)
        {
            // The same validator is used to render the edit form and to check models in Insert and
            // Update. Title must be 1–50 characters. The Area limit of long.MaxValue characters
            // only makes the field non-empty. Both estimates must be between 1 and 99999999, and
            // both prices between 0 and 99999999.
            return UIContextBase.SimpleFormValidator("基本设置", Command + "Manager_GetBaseUpdate")
                .SetGroup(groupName)
                .AddFormValidatorItem(op => op.Creat("备注说明", "Title", DoNetControl.Text).SetDefaultValue("").SetOnShow("请输入备注说明，仅做显示使用", "请输入备注说明，仅做显示使用", "请输入备注说明").SetInputValidator(new InputValidator(FormValidType.Length, "1", "50", "备注说明请输入50字符以内")))
                .AddFormValidatorItem(op => op.Creat("配送区域", "Area", DoNetControl.CheckTable).SetDefaultValue("").SetParam(GetAreaList()).SetOnShow("请选择配送区域", "请选择配送区域", "请选择配送区域").SetInputValidator(new InputValidator(FormValidType.Length, "1", long.MaxValue.ToString(), "配送区域请输入" + long.MaxValue.ToString() + "字符以内")))
                .AddFormValidatorItem(op => op.Creat("首件/首重(Kg)", "FirstEstimate", DoNetControl.Num).SetDefaultValue("").SetOnShow("请输入首次计算的件数/重量(Kg)，为件数时小数将舍去", "请输入首次计算的件数/重量(Kg)", "请输入首次计算的件数/重量(Kg)").SetInputValidator(new InputValidator(FormValidType.Num, "1", "99999999", "首件/首重(Kg)只能输入1-99999999之间的数字")))
                .AddFormValidatorItem(op => op.Creat("运费", "FirstPrice", DoNetControl.Num).SetDefaultValue("").SetOnShow("请输入首次计算的运费(货币单位跟随全局)", "请输入首次计算的运费(货币单位跟随全局)", "请输入首次计算的运费(货币单位跟随全局)").SetInputValidator(new InputValidator(FormValidType.Num, "0", "99999999", "运费只能输入0-99999999之间的数字")))
                .AddFormValidatorItem(op => op.Creat("续件/续重(Kg)", "AddEstimate", DoNetControl.Num).SetDefaultValue("").SetOnShow("请输入超出计算的件数/重量(Kg)，为件数时小数将舍去", "请输入超出计算的件数/重量(Kg)", "请输入超出计算的件数/重量(Kg)").SetInputValidator(new InputValidator(FormValidType.Num, "1", "99999999", "续件/续重(Kg)只能输入1-99999999之间的数字")))
                .AddFormValidatorItem(op => op.Creat("续费", "AddPrice", DoNetControl.Num).SetDefaultValue("").SetOnShow("请输入超出计算的续费(货币单位跟随全局)", "请输入超出计算的续费(货币单位跟随全局)", "请输入超出计算的续费(货币单位跟随全局)").SetInputValidator(new InputValidator(FormValidType.Num, "0", "99999999", "续费只能输入0-99999999之间的数字")))
                .AddFormValidatorItem(op => op.Creat("排序时间", "sortTime", DoNetControl.Time).SetDefaultValue("").SetOnShow("请输入排序时间", "请输入排序时间", "请输入排序时间"))
                .AddFormValidatorItem(op => op.Creat("状态", "Status", DoNetControl.Switch).SetDefaultValue("").SetOnShow("正常|锁定", "请选择状态", ""))
                ;
        }

        /// <summary>
        /// 获取可用配送区域结构数控件据
        /// </summary>
        /// <returns></returns>
        public static IList<CheckTableList> GetAreaList()
        {
            // Builds a flat tree keyed by ParentId. The root "C_0" hangs under "C", each country
            // "C_{id}" hangs under "C_0", and each province "P_{key}" hangs under its country. For
            // example, country 3 with province 7 yields C_0, then C_3 with parent C_0, then P_7
            // with parent C_3.
            IList<CheckTableList> list = new List<CheckTableList>();
            list.Add(new CheckTableList()
            {
                Title = "ALL Regions-所有区域",
                ID = "C_0",
                ParentId = "C",
            });
            // When the country lookup returns null, the list holds only the root node.
            var countries = CountryManager.GetDictionary();
            if (countries != null)
            {
                foreach (var country in countries)
                {
                    list.Add(new CheckTableList()
                    {
                        Title = country.titleEn + "(" + country.title + ")",
                        ID = "C_" + country.ID,
                        ParentId = "C_0",
                    });
                    // Provinces are fetched once per country. A null result leaves that country
                    // with no children.
                    var pro = ProvinceManager.GetDictionaryTo(country.ID);
                    if (pro != null)
                    {
                        foreach (var p in pro)
                        {
                            list.Add(new CheckTableList()
                            {
                                Title = p.Value,
                                ID = "P_" + p.Key,
                                ParentId = "C_" + country.ID,
                            });
                        }
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// 显示内容字段
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDisplayDictionary()
        {
            // The keys are bool.ToString() values, "False" and "True", so they match a Status
            // filter posted as a boolean string.
            return new Dictionary<string, string>()
            {
                {false.ToString(),"禁用" },
                {true.ToString(),"启用" },
            };
        }

        /// <summary>
        /// 清理缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Clears by prefix, so every cached entry under this module name is dropped, whichever
            // query produced it.
            CacheHelper.RemoveStart(Command+"_");
        }
        /// <summary>
        /// 添加信息
        /// </summary>
        /// <param name="model">信息实体</param>
        /// <returns></returns>
        public static ResultModel Insert(ShipAreaTemplate model)
        {
            ResultModel result = new ResultModel(Command);
            // A null model is rejected here, before the validator runs.
            if (model == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            // The validator's result replaces the result built above, so a failure returns its own
            // codes and messages.
            result = GetFormValidator("1").Check(model);
            if (!result.success) { return result; }
            result.Set(Command);
            // In number-based shipping mode the estimates count items, so fractions are dropped.
            // For example, 2.7 becomes 2.
            if (ShipTemplateManager.GetConfigByCache().ShipTemplateType == ShipTemplateType.Number)
            {
                model.FirstEstimate = Math.Floor(model.FirstEstimate);
                model.AddEstimate = Math.Floor(model.AddEstimate);
            }
            // A new record starts with its last-modified time and IP equal to its creation values.
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            model.LastTime = model.AddTime;
            model.LastIp = model.AddIp;
            // The service returns the new ID. Any value of 0 or less is reported as failure code
            // 1003, and the cache is left as it was.
            model.ID = ShipAreaTemplateServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                result.Set(true, 1002, "操作成功！", model);
            }
            else
            {
                result.Set(false, 1003, "操作失败！");
            }

            return result;
        }

        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Update(ShipAreaTemplate model)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 2000, "获取信息失败！");
                return result;
            }

            result = GetFormValidator("1").Check(model);
            if (!result.success) { return result; }
            result.Set(Command);
            // The stored record, not the submitted model, is what gets saved. The submitted values
            // are merged onto it below.
            var oldmodel = GetModelbyId(model.ID);

            if (oldmodel == null)
            {
                result.Set(false, 2002, "未找到该信息！");
                return result;
            }

            // The validator's item array is passed in, so the copy is driven by the form's fields.
            // Audit fields are set separately afterwards.
            UI.SetChangeValue(oldmodel, model, GetFormValidator("1").GetFormValidatorItemArray());


            // Flooring runs after the merge, so the value saved is the floored one. AddTime and
            // AddIp are kept from the stored record.
            if (ShipTemplateManager.GetConfigByCache().ShipTemplateType == ShipTemplateType.Number)
            {
                oldmodel.FirstEstimate = Math.Floor(oldmodel.FirstEstimate);
                oldmodel.AddEstimate = Math.Floor(oldmodel.AddEstimate);
            }
            oldmodel.LastTime = TimeHelper.Now;
            oldmodel.LastIp = IPUrlHelper.GetIP();


            if (ShipAreaTemplateServices.Update(oldmodel))
            {
                RemoveCache();
                result.Set(true, 2003, "操作成功！", oldmodel);
            }
            else
            {
                result.Set(false, 2004, "操作失败！");
            }

            return result;
        }

        /// <summary>
        /// 删除指定ID的信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long id)
        {
            ResultModel result = new ResultModel(Command);
            // Deleting an ID that doesn't exist reports success (code 3000, data 0) and doesn't
            // touch the cache, so repeated deletes are harmless.
            if (ShipAreaTemplateServices.GetModelbyId(id) == null)
            {
                result.Set(true, 3000, "操作成功！", 0);
                return result;
            }
            if (ShipAreaTemplateServices.DeletebyId(id))
            {
                RemoveCache();
                result.Set(true, 3002, "操作成功！");
            }
            else
            {
                result.Set(false, 3003, "操作失败！");
            }

            return result;
        }

        /// <summary>
        /// 删除指定ID集合的信息
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command);
            // A null or empty list fails with code 4000 and never reaches the service.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！");
                return result;
            }
            if (ShipAreaTemplateServices.DeleteList(idlist))
            {
                RemoveCache();
                result.Set(true, 4004, "操作成功！");
            }
            else
            {
                result.Set(false, 4005, "操作失败！");
            }
            return result;
        }

        /// <summary>
        /// 列表上移-下移
        /// </summary>
        /// <param name="Id">ID</param>
        /// <param name="move">上移还是下移</param>
        /// <param name="exp">筛选条件</param>
        /// <returns></returns>
        public static ResultModel MoveOrderBy(long Id, bool move, Expression<Func<ShipAreaTemplate, bool>> exp)
        {
            ResultModel result = new ResultModel(Command);
            var model = GetModelbyId(Id);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！");
                return result;
            }
            // A null filter becomes an always-true expression. The neighbour search below ANDs its
            // own condition onto the caller's filter, so moves stay within the caller's filtered
            // subset.
            if (exp == null)
            {
                exp = MyExtensions.True<ShipAreaTemplate>();
            }
            var nowTime = model.sortTime;
            IList<ShipAreaTemplate> nowOrder = null;
            if (move)
            {
                // Fetches one row, excluding the moved row itself, whose sortTime is not less than
                // the current one. The move-down branch looks for a row whose sortTime is not
                // greater. Each branch sorts by sortTime and then by ID, with opposite flags.
                exp = exp.And(li => li.sortTime >= nowTime && li.ID != Id);
                nowOrder = GetAllList(1, exp, new Dictionary<Expression<Func<ShipAreaTemplate, object>>, bool> { { m => m.sortTime, false }, { m => m.ID, false } });

            }
            else
            {
                exp = exp.And(li => li.sortTime <= nowTime && li.ID != Id);
                nowOrder = GetAllList(1, exp, new Dictionary<Expression<Func<ShipAreaTemplate, object>>, bool> { { m => m.sortTime, true }, { m => m.ID, true } });
            }
            // When there is no neighbour, the row is already at that end, and success 6001 is
            // returned without writing.
            if (nowOrder != null && nowOrder.Count > 0)
            {
                // If the two times are equal, swapping them would change nothing. The moved row is
                // instead nudged by one second: from 10:00:00 it goes to 10:00:01 when moving up
                // and to 09:59:59 when moving down.
                if (model.sortTime == nowOrder[0].sortTime)
                {
                    model.sortTime = model.sortTime.AddSeconds(move ? 1 : -1);
                }
                else
                {
                    // Otherwise the two times are exchanged. For example, 10:00:00 and a neighbour
                    // at 10:00:05 become 10:00:05 and 10:00:00.
                    model.sortTime = nowOrder[0].sortTime;
                    nowOrder[0].sortTime = nowTime;
                }
                // Both rows are written in a single UpdateList call. In the nudge case the
                // neighbour is written back unchanged.
                if (ShipAreaTemplateServices.UpdateList(new List<ShipAreaTemplate>() { model, nowOrder[0] }))
                {
                    RemoveCache();
                    result.Set(true, 6001, "操作成功！");
                }
                else
                {
                    result.Set(false, 6002, "操作失败！");
                }
            }
            else
            {
                result.Set(true, 6001, "操作成功！");
            }
            return result;
        }

        /// <summary>
        /// 重置排序
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel ResetOrder(IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 7000, "请选择要重置排序的信息！");
                return result;
            }
            // Loads the selected rows in a sorted order. IDs with no matching row are ignored, and
            // if none match, the call fails with the same 7000 as an empty selection.
            var list = GetAllList(0, li => idlist.Contains(li.ID), new Dictionary<Expression<Func<ShipAreaTemplate, object>>, bool> { { m => m.sortTime, false }, { m => m.ID, false } });
            if (list == null || list.Count == 0)
            {
                result.Set(false, 7000, "请选择要重置排序的信息！");
                return result;
            }
            var now = TimeHelper.Now;
            // Walks from the last row back to the first, giving each row a time one second earlier
            // than the row after it. With three rows and time T, list[2] gets T, list[1] gets T−1s
            // and list[0] gets T−2s, so the fetched order is kept and no two times are equal.
            for (int i = list.Count; i > 0; i--)
            {
                list[i - 1].sortTime = now;
                now = now.AddSeconds(-1);
            }
            if (ShipAreaTemplateServices.UpdateList(list))
            {
                RemoveCache();
                result.Set(true, 7002, "操作成功！");
            }
            else
            {
                result.Set(false, 7003, "操作失败！");
            }
            return result;
        }


        /// <summary>
        /// 获取指定ID的信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ShipAreaTemplate GetModelbyId(long ID)
        {
            return ShipAreaTemplateServices.GetModelbyId(ID);
        }
        /// <summary>
        /// 获取所有信息集合
        /// </summary>
        /// <returns></returns>
        public static IList<ShipAreaTemplate> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ShipAreaTemplate, object>> linqOrder = null, bool isDesc = false, Expression<Func<ShipAreaTemplate, bool>> linqWhere = null)
        {
            // Paged query ordered by a single key. The total row count comes back through doCount.
            return ShipAreaTemplateServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        public static IList<ShipAreaTemplate> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ShipAreaTemplate, object>>, bool> linqOrder, Expression<Func<ShipAreaTemplate, bool>> linqWhere = null)
        {
            // Paged query ordered by several keys. Each key's bool is passed through as its sort
            // flag.
            return ShipAreaTemplateServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        public static IList<ShipAreaTemplate> GetAllList(int count = 0, Expression<Func<ShipAreaTemplate, bool>> linqWhere = null, Expression<Func<ShipAreaTemplate, object>> linqOrder = null, bool isDesc = false)
        {
            // Unpaged query with a single order key. count limits how many rows come back.
            return ShipAreaTemplateServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        public static IList<ShipAreaTemplate> GetAllList(int count, Expression<Func<ShipAreaTemplate, bool>> linqWhere, Dictionary<Expression<Func<ShipAreaTemplate, object>>, bool> linqOrder)
        {
            // Unpaged query with multi-key ordering. MoveOrderBy calls it with count 1 to get the
            // nearest neighbour, and ResetOrder calls it with count 0.
            return ShipAreaTemplateServices.GetAllList(count, linqWhere, linqOrder);
        }
        /// <summary>
        /// 获取总数量
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>

        public static long GetCount(Expression<Func<ShipAreaTemplate, bool>> linqWhere = null)
        {
            // Counts rows matching linqWhere. A null filter is passed straight through to the
            // service.
            return ShipAreaTemplateServices.GetCount(linqWhere);
        }
    }
}
