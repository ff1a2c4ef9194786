/*
 * Manages product parameter records, each describing one field of the product form for a channel
 * type. The manager builds the admin list grid and a fixed form for editing those records, and
 * runs inserts, updates, deletes and copies through ProductConfigServices. It also turns the
 * stored records of one channel type into a form validator. Every cache key it uses begins with
 * Command + "_", so the RemoveCache call after each successful write clears cached records,
 * per-channel lists and generated validators together. It also builds, without saving, default
 * permission menu rows and default parameter records for a channel type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.BLL;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 产品参数表，管理的业务类
    /// 产品参数这里后台使用FormBuilder的配置方式，前台使用web.config配置的方式
    /// </summary>
    public class ProductConfigManager
    {
        /// <summary>
        /// 命令
        /// </summary>
        public static string Command
        {
            get
            {
                // Grid names, the permission keys checked in GetGrid (ProductConfigEdit,
                // ProductConfigAdd, ProductConfigDelete), button URLs and every cache key here are
                // built from this value, and RemoveCache depends on all keys sharing its prefix.
                return "ProductConfig";
            }
        }

        /// <summary>
        /// Builds the admin list grid for parameter records. The channel type and control
        /// dictionaries are loaded once, before the columns are defined, so each column lambda can
        /// look up display text per row without reloading.
        /// </summary>
        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {
            // Captured by the column lambda below; a channel type id missing from the dictionary
            // is shown as "--", and an unknown control is shown as an empty string.
            Dictionary<long, string> channelTypeList = WebInfoChannelTypeManager.GetDictionaryList(webId);
            Dictionary<string, string> dlist = UI.GetDoNetControlList();

            //获取列表样式
            UIContextBase.FlexiGrid FlexiGrid = UIContextBase.SimpleGrid("Shop_ApiManager", Command + "List").SetUsePager(true).AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ProductConfig>(m => m.ID), false, "left", 50))
                .AddGridColumn(new GridColumn("栏目类型", "WebInfoChannelTypeId", GridServiceFun.Creat<ProductConfig>(m => channelTypeList.GetStringValue(m.WebInfoChannelTypeId, "--")), false, "left", 100))
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<ProductConfig>(m => m.Title), false, "left", 100))
                .AddGridColumn(new GridColumn("名称", "Name", GridServiceFun.Creat<ProductConfig>(m => m.Name), false, "left", 100))
                .AddGridColumn(new GridColumn("必填", "IsRequired", GridServiceFun.Creat<ProductConfig>(m => m.IsRequired ? "必填" : ""), false, "left", 50))
                .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<ProductConfig>(m => m.Pid), false, "left", 60))
                .AddGridColumn(new GridColumn("显示", "IsDisplay", GridServiceFun.Creat<ProductConfig>(m => m.IsDisplay ? "显示" : "隐藏"), false, "left", 60))
                .AddGridColumn(new GridColumn("控件", "DoNetControl", GridServiceFun.Creat<ProductConfig>(m => dlist.GetStringValue(m.DoNetControl.ToString(), "")), false, "left", 100))
                ;

            // Row and toolbar buttons are added only when a principal with a user model exists;
            // otherwise the grid keeps its columns and search fields but has no edit, add, copy or
            // delete controls.
            AuthorizeIdentity<Lanravia.Models.PermissionsAdmin> authorizeIdentity = AuthorizeIHelper.GetPrincipal<Lanravia.Models.PermissionsAdmin>();
            if (authorizeIdentity != null && authorizeIdentity.UserModel != null)
            {
                //编辑
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Edit").success)
                {
                    // The edit column links to Command + "Edit?id={id}", which is
                    // "ProductConfigEdit?id={id}" with the current Command value.
                    FlexiGrid.AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.url, "修改", "Edit_ID", GridServiceFun.Creat<ProductConfig>(m => m.ID), "edit", Command + "Edit?id={id}", "", false, "center", 60));
                }

                //添加
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Add").success)
                {
                    FlexiGrid.AddGridButton(new GridButton("Shop_Manager", GridButtonType.pop, "Add", "添加", Command + "Add", "add", " "));

                    // The copy button sits inside the Add permission check, so it appears only
                    // when the user may add and the cached web config has isDeBug set.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        FlexiGrid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.ajax, "Post", "复制", Command + "Copy", "post", " "));
                    }
                }

                //删除
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Delete").success)
                {
                    FlexiGrid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.ajax, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }

            // Search fields are added whatever the permissions; the channel type select uses the
            // string-keyed dictionary from GetWebInfoChannelType.
            FlexiGrid.AddGridSearch(new GridSearch(DoNetControl.select, false, "WebInfoChannelTypeId", "所属栏目类型", "", 0, GetWebInfoChannelType(webId), ""))
                .AddGridSearch(new GridSearch(DoNetControl.text, true, "Title", "参数标题", "", 0, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.text, true, "Name", "参数名", "", 0, "", ""));
            return FlexiGrid;
        }

        /// <summary>
        /// Fixed form describing the fields of a ProductConfig record itself. Insert and Update
        /// both call Check against it, and Update also passes its item array to decide which fields
        /// are copied onto the stored record. Select fields require a value between "1" and
        /// int.MaxValue; text fields carry character ranges such as 1-100.
        /// </summary>
        public static UIContextBase.FormValidator GetFormValidator(long webId,string groupName)
        {
            return UIContextBase.SimpleFormValidator("基本信息", Command + "GetFormValidator").SetGroup(groupName)
                .AddFormValidatorItem(op =>
                {
                    op.Creat("栏目类型", "WebInfoChannelTypeId", DoNetControl.select).SetDefaultValue("").SetParam(GetWebInfoChannelType(webId)).SetOnShow("请选择栏目类型", "请选择栏目类型", "请选择栏目类型").SetInputValidator(new InputValidator(FormValidType.None, "1", int.MaxValue.ToString(), "请选择栏目类型"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("标题", "Title", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入标题", "请输入标题", "标题不能留空").SetInputValidator(new InputValidator(FormValidType.None, "1", "100", "标题请输入1-100字符"));
                })
                .AddFormValidatorItem(op =>
                {
                    // The field-name options come from ProductManager.GetColumnList, so Name can
                    // only be chosen from that list.
                    op.Creat("字段名", "Name", DoNetControl.select).SetDefaultValue("").SetOnShow("请选择字段名", "请选择字段名", "请选择字段名").SetParam(Lanravia.BLL.ProductManager.GetColumnList()).SetInputValidator(new InputValidator(FormValidType.None, "1", int.MaxValue.ToString(), "请选择字段名"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("控件", "DoNetControl", DoNetControl.select).SetDefaultValue("").SetParam(UI.GetDoNetControlList()).SetOnShow("请选择控件", "请选择控件", "请选择控件").SetInputValidator(new InputValidator(FormValidType.None, "1", int.MaxValue.ToString(), "请选择控件"));
                })
                .AddFormValidatorItem(op =>
                {
                    // Pid is the sort order and is checked as FormValidType.Money in the range 0
                    // to long.MaxValue; the error text embeds that range.
                    op.Creat("排序", "Pid", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入排序", "请输入排序", "排序不能留空").SetInputValidator(new InputValidator(FormValidType.Money,"0",long.MaxValue.ToString(), "排序请输入[0-" + long.MaxValue.ToString() + "]之间的数字"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("参数", "Param", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入参数", "请输入参数", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "200", "参数请输入200字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    // DefaultValue has no input validator, so this form accepts any value for it.
                    op.Creat("默认值", "DefaultValue", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入默认值", "请输入默认值", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("默认提示", "OnShow", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入默认提示", "请输入默认提示", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "500", "默认提示请输入500字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    // For boolean controls, the first OnShow argument holds the two labels
                    // separated by "|", here 显示 and 隐藏.
                    op.Creat("是否显示", "IsDisplay", DoNetControl.boolean).SetDefaultValue("").SetOnShow("显示|隐藏", "请选择是否显示", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("禁止操作", "IsDisabled", DoNetControl.boolean).SetDefaultValue("").SetOnShow("禁止操作|允许操作", "请选择是否禁止操作", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("必填项", "IsRequired", DoNetControl.boolean).SetDefaultValue("").SetOnShow("必填项|可选项", "请选择是否必填项", "");
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("限制类型", "FormValidType", DoNetControl.select).SetDefaultValue("").SetParam(UI.GetFormValidTypeList()).SetOnShow("请选择限制类型", "请选择限制类型", "请选择限制类型").SetInputValidator(new InputValidator(FormValidType.None, "1", int.MaxValue.ToString(), "请选择限制类型"));
                })
                .AddFormValidatorItem(op =>
                {
                    // MinLength and MaxLength are kept as strings of up to 100 characters; the
                    // generated validator later passes them unchanged into InputValidator.
                    op.Creat("最小值", "MinLength", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入最小值", "请输入最小值", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "100", "最小值请选择100字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("最大值", "MaxLength", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入最大值", "请输入最大值", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "100", "最大值请选择100字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("校验错误提示", "LengthError", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入校验错误提示", "请输入校验错误提示", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "500", "校验错误提示请输入500字符以内"));
                })
                .AddFormValidatorItem(op =>
                {
                    // ValidList is optional here (minimum "0"). The rule that a chosen regex needs
                    // a ValidError text is enforced in Insert and Update, not in this form.
                    op.Creat("正则验证", "ValidList", DoNetControl.select).SetDefaultValue("").SetParam(UI.GetValidTypeList()).SetOnShow("请选择正则验证", "请选择正则验证", "").SetInputValidator(new InputValidator(FormValidType.None, "0", int.MaxValue.ToString(), "请选择正则验证"));
                })
                .AddFormValidatorItem(op =>
                {
                    op.Creat("正则错误提示", "ValidError", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入正则错误提示", "请输入正则错误提示", "").SetInputValidator(new InputValidator(FormValidType.None, "0", "500", "正则错误提示请输入500字符以内"));
                })
                ;
        }

        /// <summary>
        /// Converts the channel type dictionary to string keys for select controls; for example
        /// {12: "A"} becomes {"12": "A"}. A null source gives an empty dictionary, so callers never
        /// receive null.
        /// </summary>
        public static Dictionary<string, string> GetWebInfoChannelType(long webId)
        {
            Dictionary<long, string> list = WebInfoChannelTypeManager.GetDictionaryList(webId);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (list != null)
            {
                foreach (var m in list)
                {
                    // Keys come from a dictionary and are already unique, so Add cannot meet a
                    // duplicate here.
                    dic.Add(m.Key.ToString(), m.Value);
                }
            }
            return dic;
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Passes the prefix that every key in this class begins with (record, GetCacheList and
            // generated validator keys), so one call drops all of them.
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 添加一条信息
        /// </summary>
        /// <param name="model"></param>
        public static ResultModel Insert(ProductConfig model,long webId)
        {
            // Checks run in order: null model (10000), form check, regex error text (10002), site
            // existence (10001), duplicate field name (10003), then the write (10004 on success,
            // 10005 on failure). The first failure returns at once.
            ResultModel resultModel = new ResultModel(Command);

            if (model == null)
            {
                resultModel.Set(false, 10000, "获取信息失败！");
                return resultModel;
            }

            // A failed check returns the result from Check unchanged. On success that returned
            // object is reused, and Set(Command) is called on it before the later checks write
            // their own codes.
            resultModel = GetFormValidator(webId,"1").Check(model, false);
            if (!resultModel.success)
            {
                return resultModel;
            }

            resultModel.Set(Command);

            // Any ValidList other than None needs a non-blank ValidError, because the generated
            // validator passes ValidError as the regex failure message.
            if(model.ValidList!=Lanravia.Enum.RegexEnum.None && string.IsNullOrWhiteSpace(model.ValidError))
            {
                resultModel.Set(false, 10002, "请输入正则错误提示!");
                return resultModel;
            }

            // The site is looked up through the cached WebInfo record, so a null result stops the
            // insert before any duplicate lookup or write.
            if (WebInfoManager.GetModelbyCacheId(webId) == null)
            {
                resultModel.Set(false, 10001, "当前目录不存在，请刷新后再试！");
                return resultModel;
            }

            // At most one record may exist per pair of WebInfoChannelTypeId and Name; any existing
            // match rejects the insert.
            if (GetModelbyName(model.WebInfoChannelTypeId, model.Name) != null)
            {
                resultModel.Set(false, 10003, "该目录已存在该字段信息!");
                return resultModel;
            }

            // AddTime and AddIp are set on the server, overwriting whatever the caller sent.
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            // The service's return value becomes the ID. A positive ID counts as success, and only
            // then is the cache cleared and the model returned in the result.
            model.ID = ProductConfigServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                resultModel.Set(true, 10004, "操作成功！", model);
            }
            else
            {
                resultModel.Set(false, 10005, "操作失败！");
            }

            return resultModel;
        }

        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="model"></param>
        public static ResultModel Update(ProductConfig model,long webId)
        {
            // Follows the same order as Insert with codes in the 20000 range. It adds a lookup of
            // the stored record (20004) and saves that stored record, not the incoming model.
            ResultModel resultModel = new ResultModel(Command);

            if (model == null)
            {
                resultModel.Set(false, 20000, "获取信息失败！");
                return resultModel;
            }

            resultModel = GetFormValidator(webId,"1").Check(model, false);
            if (!resultModel.success)
            {
                return resultModel;
            }

            resultModel.Set(Command);

            if (model.ValidList != Lanravia.Enum.RegexEnum.None && string.IsNullOrWhiteSpace(model.ValidError))
            {
                resultModel.Set(false, 20001, "请输入正则错误提示!");
                return resultModel;
            }

            if (WebInfoManager.GetModelbyCacheId(webId) == null)
            {
                resultModel.Set(false, 20002, "当前目录不存在，请刷新后再试！");
                return resultModel;
            }

            // A match is allowed only when it is the record being updated. For example, updating
            // ID 7 to Name "title" while ID 9 already holds "title" in the same channel type fails
            // with 20003; if the match is ID 7 itself, the update continues.
            var m = GetModelbyName(model.WebInfoChannelTypeId, model.Name);//同一字段名2个相同则为重复
            if (m != null && m.ID != model.ID)
            {
                resultModel.Set(false, 20003, "该目录已存在该字段信息!");
                return resultModel;
            }

            // The stored record is loaded so that the incoming values can be applied onto it, and
            // it is this record that is saved and returned.
            m = GetModelbyId(model.ID);
            if (m == null)
            {
                resultModel.Set(false, 20004, "未找到该信息！");
                return resultModel;
            }

            // The item array passed here comes from the fixed form and names its seventeen fields,
            // from WebInfoChannelTypeId through ValidError; AddTime and AddIp are not among them.
            UI.SetChangeValue(m, model, GetFormValidator(webId,"1").GetFormValidatorItemArray());
            if (ProductConfigServices.Update(m))
            {
                RemoveCache();
                resultModel.Set(true, 20005, "操作成功！", m);
            }
            else
            {
                resultModel.Set(false, 20006, "操作失败！");
            }

            return resultModel;
        }

        /// <summary>
        /// 根据ID获取一条记录
        /// </summary>
        /// <param name="ID"></param>
        public static ProductConfig GetModelbyId(long ID)
        {
            // Reads straight from the service without the cache; GetModelbyCacheId is the cached
            // path.
            return ProductConfigServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 根据栏目类型和字段名获取一条记录
        /// </summary>
        /// <param name="webInfoChannelTypeId"></param>
        /// <param name="name"></param>
        public static ProductConfig GetModelbyName(long webInfoChannelTypeId,string name)
        {
            // Requests a count of 1 ordered by ID ascending and uses only the first element, so
            // among matching rows the lowest ID is returned. Null or empty results give null.
            var list = GetAllList(1, li => li.WebInfoChannelTypeId == webInfoChannelTypeId && li.Name == name, m => m.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 根据ID获取一条记录
        /// </summary>
        /// <param name="id"></param>
        public static ProductConfig GetModelbyCacheId(long id)
        {
            // The key is Command + "_" + id, for example "ProductConfig_42". A null result is not
            // cached, so a missing id reaches the service on every call.
            var key = Command + "_" + id;
            var m = (ProductConfig)CacheHelper.Get(key);
            if (m == null)
            {
                m = GetModelbyId(id);
                if (m != null)
                {
                    CacheHelper.Set(key, m);
                }
            }
            return m;
        }

        /// <summary>
        /// 根据ID删除一条记录
        /// </summary>
        /// <param name="id"></param>
        public static ResultModel DeletebyId(long id, long webId)
        {
            // Only checks that the record exists before deleting it. Codes: 3000 when it is not
            // found, 3002 on success, 3003 when the service reports failure.
            ResultModel resultModel = new ResultModel(Command);
            var model = GetModelbyId(id);
            if (model == null)
            {
                resultModel.Set(false, 3000, "该条信息不存在！");
                return resultModel;
            }

            if (ProductConfigServices.DeletebyId(id))
            {
                RemoveCache();
                resultModel.Set(true, 3002, "操作成功！成功删除了1条数据！");
            }
            else
            {
                resultModel.Set(false, 3003, "操作失败！");
            }
            return resultModel;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="idlist"></param>
        public static ResultModel DeleteList(IList<long> idlist, long webId)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 4000, "请选择要删除的信息！");
                return resultModel;
            }

            // Existing records are reloaded so that only ids that exist are passed to the service.
            // For example, [3, 8, 99] with 99 missing deletes 3 and 8 and reports success; if none
            // exist, the result is 4000.
            IList<ProductConfig> list = GetAllList(0, li => idlist.Contains(li.ID));
            if (list == null || list.Count == 0)
            {
                resultModel.Set(false, 4000, "请选择要删除的信息！");
                return resultModel;
            }

            List<long> newidlist = new List<long>();
            foreach (var model in list)
            {
                newidlist.Add(model.ID);
            }

            if (ProductConfigServices.DeleteList(newidlist))
            {
                RemoveCache();
                resultModel.Set(true, 3004, "操作成功！");
            }
            else
            {
                resultModel.Set(false, 3005, "操作失败！");
            }
            return resultModel;
        }

        /// <summary>
        /// 批量复制
        /// </summary>
        /// <param name="idlist"></param>
        public static ResultModel CopyList(IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 5000, "请选择要复制的信息！");
                return resultModel;
            }

            // An empty id list returns 5000; ids that match no records return 5002.
            IList<ProductConfig> list = GetAllList(0, li => idlist.Contains(li.ID));
            if (list == null || list.Count == 0)
            {
                resultModel.Set(false, 5002, "请选择要复制的信息！");
                return resultModel;
            }

            List<ProductConfig> newlist = new List<ProductConfig>();
            foreach (var m in list)
            {
                // Each loaded record is copied onto a new ProductConfig through CopyToModel. The
                // whole batch is inserted with one InsertList call, whose single bool decides
                // success or failure.
                newlist.Add(m.CopyToModel(new ProductConfig()));
            }

            if (ProductConfigServices.InsertList(newlist))
            {
                RemoveCache();
                resultModel.Set(true, 5003, "操作成功！");
            }
            else
            {
                resultModel.Set(false, 5004, "操作失败！");
            }
            return resultModel;
        }

        /// <summary>
        /// 获取所有的Model数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ProductConfig> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ProductConfig, object>> linqOrder = null, bool isDesc = false, Expression<Func<ProductConfig, bool>> linqWhere = null)
        {
            // The paged overload returns the total number of matches through doCount along with
            // the requested page.
            return ProductConfigServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 根据范型集合获取
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ProductConfig> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ProductConfig, object>>, bool> linqOrder, Expression<Func<ProductConfig, bool>> linqWhere = null)
        {
            return ProductConfigServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取所有的Model数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ProductConfig> GetAllList(int count = 0, Expression<Func<ProductConfig, bool>> linqWhere = null, Expression<Func<ProductConfig, object>> linqOrder = null, bool isDesc = false)
        {
            return ProductConfigServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 根据范型集合获取
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ProductConfig> GetAllList(int count, Expression<Func<ProductConfig, bool>> linqWhere, Dictionary<Expression<Func<ProductConfig, object>>, bool> linqOrder)
        {
            return ProductConfigServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// Cached list of the records of one channel type that have IsDisplay true, sorted by Pid
        /// ascending. For channel type 12 the key is "ProductConfig_GetCacheList_12". An empty or
        /// null result is not cached, so the next call queries again.
        /// </summary>
        public static IList<ProductConfig> GetCacheList(long webInfoChannelTypeId)
        {
            string key = Command + "_GetCacheList_" + webInfoChannelTypeId;
            IList<ProductConfig> list = (IList<ProductConfig>)CacheHelper.Get(key);
            if (list == null)
            {
                // Starts from an always-true predicate and combines the channel type and IsDisplay
                // filter onto it with And.
                Expression<Func<ProductConfig, bool>> WebInfoChannelLinqWhere = MyExtensions.True<ProductConfig>();

                WebInfoChannelLinqWhere = WebInfoChannelLinqWhere.And(m => m.WebInfoChannelTypeId == webInfoChannelTypeId && m.IsDisplay);

                list = GetAllList(0, WebInfoChannelLinqWhere, m => m.Pid, false);
                if (list != null && list.Count > 0)
                {
                    CacheHelper.Set(key, list);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<ProductConfig, bool>> linqWhere = null)
        {
            return ProductConfigServices.GetCount(linqWhere);
        }

        /// <summary>
        /// Builds the form validator for the products of one channel type from its stored parameter
        /// records. The key includes webId, noId, groupName and channel type; for example webId 3,
        /// noId "", group "1" and channel type 12 give
        /// "ProductConfig_GetCacheGetFormValidator_3__1_12". When the channel type has no displayed
        /// records, the validator is returned empty and uncached, so it is rebuilt on every call.
        /// </summary>
        public static UIContextBase.FormValidator GetFormValidator(long webId,long webInfoChannelTypeId,string groupName, string noId = "")
        {
            // Only the {realWebId} placeholder in Param uses this value; the cache key uses the
            // raw webId.
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);

            string key = Command + "_GetCacheGetFormValidator_" + webId + "_" + noId + "_" + groupName + "_" + webInfoChannelTypeId;
            UIContextBase.FormValidator FormValidator = (UIContextBase.FormValidator)CacheHelper.Get(key);
            if (FormValidator == null)
            {
                // The validator's own name includes webId and the channel type but not noId or
                // groupName, unlike the cache key.
                FormValidator = UIContextBase.SimpleFormValidator("基本信息", Command + "_GetFormValidator_"+webId+"_"+webInfoChannelTypeId).SetGroup(groupName);

                IList<ProductConfig> list = GetCacheList(webInfoChannelTypeId);
                if (list != null && list.Count > 0)
                {
                    foreach (var li in list)
                    {
                        // The lambda captures the loop variable li. Since C# 5, each foreach
                        // iteration has its own li, so each item reads its own record whenever the
                        // lambda runs.
                        FormValidator.AddFormValidatorItem(op =>
                        {
                            // A blank OnShow falls back to Title + "是必填项"; for example Title "标题"
                            // gives "标题是必填项". This message fills the first two OnShow slots, and
                            // the third slot only when IsRequired is true.
                            string msg = string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow;
                            // Param placeholders are replaced as plain text: with webId 3 and
                            // channel type 12,
                            // "GetChannelChosenDisable({webId},{WebInfoChannelTypeId})" becomes
                            // "GetChannelChosenDisable(3,12)". {noId} is replaced with the value
                            // in double quotes, and a null Param is treated as empty. Because
                            // GetCacheList keeps only displayed records, SetDisplay always
                            // receives true here. Null MinLength or MaxLength become "", and a
                            // blank LengthError falls back to OnShow.
                            op.Creat(li.Title, li.Name, li.DoNetControl).SetDefaultValue(li.DefaultValue).SetParam(
                                (li.Param??"").Replace("{realWebId}", realWebId + "")
                                .Replace("{webId}", webId + "")
                                .Replace("{noId}", "\"" + noId + "\"")
                                .Replace("{WebInfoChannelTypeId}", webInfoChannelTypeId + "")
                                ).SetDisable(li.IsDisabled).SetDisplay(li.IsDisplay).SetOnShow(msg, msg, li.IsRequired ? msg : "").SetInputValidator(new InputValidator(li.FormValidType, li.MinLength??"", li.MaxLength??"", string.IsNullOrWhiteSpace(li.LengthError) ? li.OnShow : li.LengthError));
                            // A regex validator is attached only when a regex type is chosen, with
                            // that single RegexEnum and ValidError as its message.
                            if (li.ValidList != RegexEnum.None)
                            {
                                op.SetRegexValidator(new RegexValidator(new RegexEnum[] {li.ValidList}, li.ValidError));
                            }
                        });
                    }
                    // Stays cached until the next successful write calls RemoveCache, whose prefix
                    // matches this key.
                    CacheHelper.Set(key, FormValidator);
                }
            }
            return FormValidator;
        }

        /// <summary>
        /// Builds four permission menu rows (list, edit, add, delete) for each WebInfo whose
        /// CopyWebInfoId equals webId and whose CopyWebType is not copyshare. It does not save
        /// them; with no matching sites the list is empty.
        /// </summary>
        public static List<Lanravia.Models.PermissionsMenu> GetPermissionsMenuList(long webCtID,long webId,string title)
        {
            List<Lanravia.Models.PermissionsMenu> list = new List<Lanravia.Models.PermissionsMenu>();

            DateTime dtNow = TimeHelper.Now;
            string ip = IPUrlHelper.GetIP();

            //首先找到父级菜单
            IList<Lanravia.Models.WebInfo> webCopyList = Lanravia.BLL.WebInfoManager.GetAllList(0, li => li.CopyWebType != WebType.copyshare && li.CopyWebInfoId == webId);
            if (webCopyList != null)
            {
                foreach (var li in webCopyList)
                {
                    long parentId = 0;
                    // The parent menu is the site's menu with check key "shopmananger"; if it is
                    // not found, the rows get ParentId 0.
                    var parentIdModel = Lanravia.BLL.PermissionsMenuManager.GetModelbyCheckKey(li.ID, "shopmananger");
                    if (parentIdModel != null)
                    {
                        parentId = parentIdModel.ID;
                    }
                    // Packs the current time into digits of the form yyyyMMddHHmm for a four-digit
                    // year, for example a year followed by 03051407 for month 3, day 5, 14:07. All
                    // four rows of a site share this value.
                    long pid = TimeHelper.Now.Year * 100000000L + TimeHelper.Now.Month * 1000000 + TimeHelper.Now.Day * 10000 + TimeHelper.Now.Hour * 100 + TimeHelper.Now.Minute;

                    // Every site gets the same LeftId/RightId pairs 190 to 197, and each CheckKey
                    // ends with webCtID, for example "productlist_12". Only the list row has
                    // IsDisplay true, and the delete row reuses the list URL under its own
                    // CheckKey.
                    list.AddRange(new List<Lanravia.Models.PermissionsMenu>() {
                        new Lanravia.Models.PermissionsMenu() { ParentId = parentId, LeftId = 190, RightId = 191, Title = title+"管理", IconCode = "", Url = "shop_manager/productlist/" + webCtID, CheckKey = "productlist_" + webCtID, IsOpenNew = false, Leveled = 2, PId = pid , Count = 0, Status = true, IsDisplay = true, IsVerify = true, AddTime = dtNow, AddIp = ip, LastTime = dtNow, LastIp = ip, WebInfoId = li.ID, PermissionsList = "" },
                        new Lanravia.Models.PermissionsMenu() { ParentId = parentId, LeftId = 192, RightId = 193, Title = title+"编辑", IconCode = "", Url = "shop_manager/productedit/" + webCtID, CheckKey = "productedit_" + webCtID, IsOpenNew = false, Leveled = 2, PId = pid , Count = 0, Status = true, IsDisplay = false, IsVerify = true, AddTime = dtNow, AddIp = ip, LastTime = dtNow, LastIp = ip, WebInfoId = li.ID, PermissionsList = "" },
                        new Lanravia.Models.PermissionsMenu() { ParentId = parentId, LeftId = 194, RightId = 195, Title = "添加"+title, IconCode = "", Url = "shop_manager/productadd/" + webCtID, CheckKey = "productadd_" + webCtID, IsOpenNew = false, Leveled = 2, PId = pid , Count = 0, Status = true, IsDisplay = false, IsVerify = true, AddTime = dtNow, AddIp = ip, LastTime = dtNow, LastIp = ip, WebInfoId = li.ID, PermissionsList = "" },
                        new Lanravia.Models.PermissionsMenu() { ParentId = parentId, LeftId = 196, RightId = 197, Title = "删除"+title, IconCode = "", Url = "shop_manager/productlist/" + webCtID, CheckKey = "productdelete_" + webCtID, IsOpenNew = false, Leveled = 2, PId = pid , Count = 0, Status = true, IsDisplay = false, IsVerify = true, AddTime = dtNow, AddIp = ip, LastTime = dtNow, LastIp = ip, WebInfoId = li.ID, PermissionsList = "" },
                        });
                }
            }
            return list;
        }

        /// <summary>
        /// Returns nine default parameter records for a new channel type without saving them. Pid
        /// values run from 100 to 1300 and set the field order. The channelId Param holds {webId}
        /// and {WebInfoChannelTypeId} placeholders, which the generated validator replaces, and the
        /// "unlimited" maxima are written as the string form of long.MaxValue.
        /// </summary>
        public static List<ProductConfig> GetConfigList(long webCtID)
        {
            DateTime dtNow = TimeHelper.Now;
            string ip = IPUrlHelper.GetIP();

            return new List<ProductConfig> {
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "channelId", Title ="所属分类", DoNetControl=DoNetControl.cascade, Pid=100, Param="Lanravia.BLL.ProductManager.GetChannelChosenDisable({webId},{WebInfoChannelTypeId})", OnShow="请选择所属分类", IsDisabled=false, IsRequired=true, FormValidType=FormValidType.None, MinLength="1", MaxLength="9223372036854775807", LengthError="请选择所属分类", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "title", Title ="标题", DoNetControl=DoNetControl.text, Pid=200, Param="", OnShow="请输入标题", IsDisabled=false, IsRequired=true, FormValidType=FormValidType.None, MinLength="1", MaxLength="50", LengthError="标题请输入50字符以内", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "seoTitle", Title ="SEO标题", DoNetControl=DoNetControl.text, Pid=400, Param="", OnShow="请输入SEO标题,不填写则使用栏目标题+网站标题", IsDisabled=false, IsRequired=false, FormValidType=FormValidType.None, MinLength="0", MaxLength="500", LengthError="SEO标题请输入500个以内的字符", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "seoKeywords", Title ="SEO关键词", DoNetControl=DoNetControl.textarea, Pid=500, Param="", OnShow="请输入SEO关键词", IsDisabled=false, IsRequired=false, FormValidType=FormValidType.None, MinLength="0", MaxLength="2000", LengthError="SEO关键词请输入2000个以内的字符", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "seoDescription", Title ="SEO描述", DoNetControl=DoNetControl.textarea, Pid=600, Param="", OnShow="请输入SEO描述", IsDisabled=false, IsRequired=false, FormValidType=FormValidType.None, MinLength="0", MaxLength="9223372036854775807", LengthError="SEO描述请输入9223372036854775807个以内的字符", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "Status", Title ="状态", DoNetControl=DoNetControl.boolean, Pid=900, Param="", OnShow="请选择状态，禁用的信息不会显示", IsDisabled=false, IsRequired=false, FormValidType=FormValidType.None, MinLength="0", MaxLength="200", LengthError="请选择状态，禁用的信息不会显示", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "sortTime", Title ="排序时间", DoNetControl=DoNetControl.datatime, Pid=1000, Param="", OnShow="请输入排序时间，排序时间用来对多篇文章进行排序，时间靠后者先显示", IsDisabled=false, IsRequired=true, FormValidType=FormValidType.None, MinLength="1", MaxLength="9223372036854775807", LengthError="请输入排序时间", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "image", Title ="缩略图", DoNetControl=DoNetControl.image, Pid=1100, Param="{\"Width\":400,\"Height\":400,\"Scale\":true}", OnShow="请上传缩略图", IsDisabled=false, IsRequired=false, FormValidType=FormValidType.None, MinLength="0", MaxLength="200", LengthError="缩略图地址不能超过200字符", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip},
                new ProductConfig() { WebInfoChannelTypeId = webCtID, Name = "comment", Title ="内容", DoNetControl=DoNetControl.html, Pid=1300, Param="", OnShow="请输入内容", IsDisabled=false, IsRequired=false, FormValidType=FormValidType.None, MinLength="0", MaxLength="9223372036854775807", LengthError="内容请输入9223372036854775807字符以内", ValidList = RegexEnum.None, ValidError="", AddTime=dtNow, AddIp=ip}
            };
        }
    }
}
