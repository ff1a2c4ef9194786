/*
 * Generic admin back end for field-configuration records. It builds the list grid and the edit
 * form from fixed property names, validates and saves records through
 * MySystemDataServiceBase<TConfig>, and deletes or copies them by ID. All access to TConfig goes
 * through reflection by property name, so TConfig must expose those properties with matching
 * types. Insert and Update share one flow: form validation, then CheckModel, then the write. The
 * TConfig type name drives the permission keys, the controller names and the grid identifiers.
 */
using Lanravia.Enum;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 模型字段配置的管理（列表、表单、增删改、复制）：TConfig 为配置记录，TModel 为被配置的实体。
    /// 配置记录的字段与商品参数（ProductConfig）相同：Title、Name、DoNetControl、Pid、Param、DefaultValue、OnShow、
    /// IsDisplay、IsDisabled、IsRequired、FormValidType、MinLength、MaxLength、LengthError、ValidList、ValidError
    /// </summary>
    public class IModelConfigManager<TServices, TConfig, TModel>
        where TServices : IModelConfigServices<TConfig, TModel>, new()
        where TConfig : class, new()
    {
        /// <summary>
        /// For a TConfig named ProductConfig, Command is ProductConfig and the permission keys are
        /// ProductConfigEdit, ProductConfigAdd and ProductConfigDelete. The page controller is
        /// ProductConfig_Manager and the API controller is ProductConfig_ApiManager.
        /// </summary>
        static string Command => typeof(TConfig).Name;
        static string PageController => typeof(TConfig).Name + "_Manager";
        static string ApiController => typeof(TConfig).Name + "_ApiManager";

        /// <summary>
        /// Reads a property by name via reflection; if the property is missing, GetProperty returns
        /// null and the call throws NullReferenceException.
        /// </summary>
        static object Get(TConfig m, string name) => typeof(TConfig).GetProperty(name).GetValue(m);
        /// <summary>
        /// The unboxing cast needs ID to be exactly long; an int ID would throw
        /// InvalidCastException.
        /// </summary>
        static long Id(TConfig m) => (long)Get(m, "ID");

        /// <summary>
        /// 可配置的实体字段（去掉 UnIncludeColumns）
        /// </summary>
        public static Dictionary<string, string> GetColumnList()
        {
            // A new TServices is created only to ask which entity properties to hide. In the
            // result, both the key and the value are the property name, and this dictionary feeds
            // the Name select list.
            var exclude = new TServices().UnIncludeColumns();
            return typeof(TModel).GetProperties().Where(p => !exclude.Contains(p.Name)).ToDictionary(p => p.Name, p => p.Name);
        }

        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {
            var controls = UI.GetDoNetControlList();
            // The control column maps the stored DoNetControl value through the control list
            // fetched above instead of showing it raw.
            var grid = UIContextBase.SimpleGrid(ApiController, Command + "List").SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<TConfig>(m => Id(m)), false, "left", 50))
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<TConfig>(m => Get(m, "Title")), false, "left", 100))
                .AddGridColumn(new GridColumn("名称", "Name", GridServiceFun.Creat<TConfig>(m => Get(m, "Name")), false, "left", 100))
                .AddGridColumn(new GridColumn("必填", "IsRequired", GridServiceFun.Creat<TConfig>(m => (bool)Get(m, "IsRequired") ? "必填" : ""), false, "left", 50))
                .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<TConfig>(m => Get(m, "Pid")), false, "left", 60))
                .AddGridColumn(new GridColumn("显示", "IsDisplay", GridServiceFun.Creat<TConfig>(m => (bool)Get(m, "IsDisplay") ? "显示" : "隐藏"), false, "left", 60))
                .AddGridColumn(new GridColumn("控件", "DoNetControl", GridServiceFun.Creat<TConfig>(m => controls.GetStringValue(Get(m, "DoNetControl").ToString(), "")), false, "left", 100));
            // The buttons depend on the signed-in admin; with no admin the grid has only its
            // columns and search fields. The Add key also grants the Copy button, and Edit adds a
            // per-row link to Command + "Edit?id={id}".
            var identity = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            if (identity != null && identity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Edit").success)
                    grid.AddGridColumnButton(new GridColumnButton(PageController, GridColumnButtonType.url, "修改", "Edit_ID", GridServiceFun.Creat<TConfig>(m => Id(m)), "edit", Command + "Edit?id={id}", "", false, "center", 60));
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton(PageController, GridButtonType.pop, "Add", "添加", Command + "Add", "add", " "));
                    grid.AddGridButton(new GridButton(ApiController, GridButtonType.ajax, "Post", "复制", Command + "Copy", "post", " "));
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Delete").success)
                    grid.AddGridButton(new GridButton(ApiController, GridButtonType.ajax, "Delete", "删除", Command + "Delete", "delete", " "));
            }
            grid.AddGridSearch(new GridSearch(DoNetControl.text, true, "Title", "参数标题", "", 0, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.text, true, "Name", "参数名", "", 0, "", ""));
            return grid;
        }

        public static UIContextBase.FormValidator GetFormValidator(long webId)
        {
            // Item names must match TConfig property names, because the same form validates the
            // posted model and is passed to SetChangeValue in Update. The Name options come from
            // GetColumnList, and Pid accepts values from 0 to long.MaxValue.
            return UIContextBase.SimpleFormValidator("基本信息", Command + "GetFormValidator").SetGroup("1")
                .AddFormValidatorItem(op => op.Creat("标题", "Title", DoNetControl.text).SetOnShow("请输入标题", "请输入标题", "标题不能留空").SetInputValidator(new InputValidator(FormValidType.None, "1", "100", "标题请输入1-100字符")))
                .AddFormValidatorItem(op => op.Creat("字段名", "Name", DoNetControl.select).SetParam(GetColumnList()).SetOnShow("请选择字段名", "请选择字段名", "请选择字段名").SetInputValidator(new InputValidator(FormValidType.None, "1", int.MaxValue.ToString(), "请选择字段名")))
                .AddFormValidatorItem(op => op.Creat("控件", "DoNetControl", DoNetControl.select).SetParam(UI.GetDoNetControlList()).SetOnShow("请选择控件", "请选择控件", "请选择控件"))
                .AddFormValidatorItem(op => op.Creat("排序", "Pid", DoNetControl.text).SetOnShow("请输入排序", "请输入排序", "排序不能留空").SetInputValidator(new InputValidator(FormValidType.Money, "0", long.MaxValue.ToString(), "排序请输入[0-" + long.MaxValue + "]之间的数字")))
                .AddFormValidatorItem(op => op.Creat("参数", "Param", DoNetControl.text).SetOnShow("请输入参数", "请输入参数", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "200", "参数请输入200字符以内")))
                .AddFormValidatorItem(op => op.Creat("默认值", "DefaultValue", DoNetControl.text).SetOnShow("请输入默认值", "请输入默认值", ""))
                .AddFormValidatorItem(op => op.Creat("默认提示", "OnShow", DoNetControl.text).SetOnShow("请输入默认提示", "请输入默认提示", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "500", "默认提示请输入500字符以内")))
                .AddFormValidatorItem(op => op.Creat("是否显示", "IsDisplay", DoNetControl.boolean).SetOnShow("显示|隐藏", "请选择是否显示", ""))
                .AddFormValidatorItem(op => op.Creat("禁止操作", "IsDisabled", DoNetControl.boolean).SetOnShow("禁止操作|允许操作", "请选择是否禁止操作", ""))
                .AddFormValidatorItem(op => op.Creat("必填项", "IsRequired", DoNetControl.boolean).SetOnShow("必填项|可选项", "请选择是否必填项", ""))
                .AddFormValidatorItem(op => op.Creat("限制类型", "FormValidType", DoNetControl.select).SetParam(UI.GetFormValidTypeList()).SetOnShow("请选择限制类型", "请选择限制类型", "请选择限制类型"))
                .AddFormValidatorItem(op => op.Creat("最小值", "MinLength", DoNetControl.text).SetOnShow("请输入最小值", "请输入最小值", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "100", "最小值请选择100字符以内")))
                .AddFormValidatorItem(op => op.Creat("最大值", "MaxLength", DoNetControl.text).SetOnShow("请输入最大值", "请输入最大值", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "100", "最大值请选择100字符以内")))
                .AddFormValidatorItem(op => op.Creat("校验错误提示", "LengthError", DoNetControl.text).SetOnShow("请输入校验错误提示", "请输入校验错误提示", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "500", "校验错误提示请输入500字符以内")))
                .AddFormValidatorItem(op => op.Creat("正则验证", "ValidList", DoNetControl.select).SetParam(UI.GetValidTypeList()).SetOnShow("请选择正则验证", "请选择正则验证", ""))
                .AddFormValidatorItem(op => op.Creat("正则错误提示", "ValidError", DoNetControl.text).SetOnShow("请输入正则错误提示", "请输入正则错误提示", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "500", "正则错误提示请输入500字符以内")));
        }

        static TConfig GetModelbyName(string name)
        {
            // Matches on Name alone, with no site filter, so CheckModel treats a Name as taken if
            // any TConfig record has it.
            return MySystemDataServiceBase<TConfig>.GetAllList(1, m => (string)Get(m, "Name") == name).FirstOrDefault();
        }

        /// <summary>
        /// 正则提示、站点、字段名重复的检查；codes 依次为三者的错误码
        /// </summary>
        static bool CheckModel(ResultModel result, TConfig model, long webId, int[] codes)
        {
            // The checks run in order and only the first failure is reported, using codes[0],
            // codes[1] or codes[2]. For Insert, a set ValidList with a blank ValidError gives
            // 10002, an unknown webId gives 10001, and a Name used by a record with another ID
            // gives 10003. In Update the record's own row has the same ID, so keeping its name
            // passes.
            if ((RegexEnum)Get(model, "ValidList") != RegexEnum.None && string.IsNullOrWhiteSpace((string)Get(model, "ValidError")))
                result.Set(false, codes[0], "请输入正则错误提示!");
            else if (BLL.WebInfoManager.GetModelbyCacheId(webId) == null)
                result.Set(false, codes[1], "当前目录不存在，请刷新后再试！");
            else if (GetModelbyName((string)Get(model, "Name")) is TConfig same && Id(same) != Id(model))
                result.Set(false, codes[2], "该目录已存在该字段信息!");
            else return true;
            return false;
        }

        public static ResultModel Insert(TConfig model, long webId)
        {
            var result = new ResultModel(Command);
            if (model == null) { result.Set(false, 10000, "获取信息失败！"); return result; }
            // The validator's ResultModel replaces the one built above and is returned unchanged
            // on failure.
            result = GetFormValidator(webId).Check(model);
            if (!result.success) return result;
            result.Set(Command);
            if (!CheckModel(result, model, webId, new[] { 10002, 10001, 10003 })) return result;
            // These fields are set only when TConfig has AddTime or AddIp; otherwise GetProperty
            // returns null and ?. skips the assignment.
            typeof(TConfig).GetProperty("AddTime")?.SetValue(model, TimeHelper.Now);
            typeof(TConfig).GetProperty("AddIp")?.SetValue(model, IPUrlHelper.GetIP());
            if (MySystemDataServiceBase<TConfig>.WriteContext.InsertEntity(model)) result.Set(true, 10004, "操作成功！", model);
            else result.Set(false, 10005, "操作失败！");
            return result;
        }

        public static ResultModel Update(TConfig model, long webId)
        {
            var result = new ResultModel(Command);
            if (model == null) { result.Set(false, 20000, "获取信息失败！"); return result; }
            result = GetFormValidator(webId).Check(model);
            if (!result.success) return result;
            result.Set(Command);
            if (!CheckModel(result, model, webId, new[] { 20001, 20002, 20003 })) return result;
            // The stored record is loaded after validation and is the object that gets saved.
            // SetChangeValue moves values from the posted model onto it. A missing record gives
            // 20004.
            var old = GetModelbyId(Id(model));
            if (old == null) { result.Set(false, 20004, "未找到该信息！"); return result; }
            UI.SetChangeValue(old, model, GetFormValidator(webId).GetFormValidatorItemArray());
            // On success the result carries the updated stored record, not the posted model.
            if (MySystemDataServiceBase<TConfig>.WriteContext.UpdateEntity(old)) result.Set(true, 20005, "操作成功！", old);
            else result.Set(false, 20006, "操作失败！");
            return result;
        }

        public static TConfig GetModelbyId(long id)
        {
            return MySystemDataServiceBase<TConfig>.GetAllList(1, m => Id(m) == id).FirstOrDefault();
        }

        static IList<TConfig> GetList(List<long> ids) => MySystemDataServiceBase<TConfig>.GetAllList(0, m => ids.Contains(Id(m)));

        public static ResultModel DeleteList(List<long> ids, long webId)
        {
            var result = new ResultModel(Command);
            // A null list, or IDs that match no stored record, give 4000 before any delete runs;
            // after that, success gives 3004 and failure 3005.
            if (ids == null || GetList(ids).Count == 0) { result.Set(false, 4000, "请选择要删除的信息！"); return result; }
            if (MySystemDataServiceBase<TConfig>.DeleteList(m => ids.Contains(Id(m)))) result.Set(true, 3004, "操作成功！");
            else result.Set(false, 3005, "操作失败！");
            return result;
        }

        public static ResultModel CopyList(List<long> ids)
        {
            var result = new ResultModel(Command);
            // 5000 covers a null or empty list, and 5002 covers IDs that match nothing.
            if (ids == null || ids.Count == 0) { result.Set(false, 5000, "请选择要复制的信息！"); return result; }
            var list = GetList(ids);
            if (list.Count == 0) { result.Set(false, 5002, "请选择要复制的信息！"); return result; }
            // Each record is copied onto a fresh TConfig via CopyToModel, and all copies are
            // written in one InsertListEntity call. This path skips the form validation and
            // CheckModel that Insert runs.
            var copies = list.Select(m => m.CopyToModel(new TConfig())).ToList();
            if (MySystemDataServiceBase<TConfig>.WriteContext.InsertListEntity(copies)) result.Set(true, 5003, "操作成功！");
            else result.Set(false, 5004, "操作失败！");
            return result;
        }

        public static IList<TConfig> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<TConfig, object>>, bool> linqOrder, Expression<Func<TConfig, bool>> linqWhere = null)
        {
            // Passes straight through to the base paged query; doCount receives the count that
            // query reports.
            return MySystemDataServiceBase<TConfig>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
    }
}
