/*
 * Business logic for after-sales tickets: it builds the admin grid and the edit and view form
 * definitions, and wraps the data services for creating, updating, replying to, closing, deleting
 * and listing tickets. Insert, Update and AdminReply first check their input against a form
 * validator. They then stamp time and client IP and save through AfterSalesServices. Every write
 * method clears cache keys that start with the Command prefix and an underscore once the save
 * succeeds. Results come back as ResultModel codes: 1xxx for insert, 2xxx for update, reply and
 * close, 3xxx for single delete and 4xxx for list delete. A ticket's Status moves from 已创建 on
 * insert to 处理中 on admin reply to 已完成 on close, and IsUserLastReport records which side wrote
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.Models;
using Lanravia.DAL;
using Lanravia.Enum;
using static Lanravia.UIContextBase;
using Lanravia;
using System.Linq.Expressions;

namespace Lanravia.BLL
{
    public class AfterSalesManager
    {
        /// <summary>
        /// This prefix names the grid's list and delete actions, the permission menu keys, the view
        /// URL and the cache key prefix. It also tags every ResultModel and is passed to LangHelper
        /// in Close.
        /// </summary>
        private static string Command = "AfterSales";

        /// <summary>
        /// 获取表格数据
        /// </summary>
        public static FlexiGrid GetGrid(long webId)
        {
            #region 取得相关列表
            // Both dictionary lookups run before the grid is built; their return values are not
            // kept.
            CountryManager.GetDictionaryToEn();
            ProvinceManager.GetDictionaryTo();

            #endregion

            // The grid loads its rows from the "AfterSalesList" action.
            FlexiGrid grid = SimpleGrid("Shop_ApiManager", Command + "List");
            grid.SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<AfterSales>(m => m.ID)) { width = 50, align = "left" })
                .AddGridColumn(new GridColumn("用户ID", "UserID", GridServiceFun.Creat<AfterSales>(m => m.UserID)) { width = 100, align = "center" })
                .AddGridColumn(new GridColumn("订单号", "UserOrderID", GridServiceFun.Creat<AfterSales>(m => m.UserOrderID)) { width = 100, align = "left" })
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<AfterSales>(m => m.Title.HtmlEncode())) { width = 200, align = "left" })
                .AddGridColumn(new GridColumn("状态", "Status", GridServiceFun.Creat<AfterSales>(m => m.Status.ToString())) { width = 60, align = "center" })
                .AddGridColumn(new GridColumn("提示", "IsUserLastReport", GridServiceFun.Creat<AfterSales>(m => m.Status==AfterSalesStatus.已完成? "" : (m.IsUserLastReport ? "待处理" : "等待回复"))) { width = 80, align = "center" })
                .AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<AfterSales>(m => m.AddTime.FormatTime())) { width = 120, align = "center" })
                .AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<AfterSales>(m => m.AddIp)) { width = 100, align = "center" })
                .AddGridColumn(new GridColumn("更新时间", "LastTime", GridServiceFun.Creat<AfterSales>(m => m.LastTime.FormatTime())) { width = 120, align = "center" })
                .AddGridColumn(new GridColumn("更新IP", "LastIp", GridServiceFun.Creat<AfterSales>(m => m.LastIp)) { width = 100, align = "center" });

            // Without a signed-in admin principal that has a user model, the grid gets neither the
            // view button nor the delete button.
            AuthorizeIdentity<PermissionsAdmin> identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (identity != null && identity.UserModel != null)
            {
                // The view button opens "AfterSalesView?id={id}" in a window and needs the
                // "AfterSalesView" menu permission.
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "View").success)
                {
                    grid.AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.Windows, "查看", "View_ID", GridServiceFun.Creat<AfterSales>(m => m.ID), "view", Command + "View?id={id}"));
                }
                // The multi-select delete button posts to "AfterSalesDelete" and needs the
                // matching menu permission.
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.Multiple, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }

            // Four search inputs are added: a user picker backed by UserSelectOneAjaxController, a
            // status dropdown from GetStatus, and two date fields named MinTime and MaxTime on the
            // add time.
            grid.AddGridSearch(new GridSearch(DoNetControl.单一选择框, true, "UserID", "请选择用户", "", 0, typeof(UserSelectOneAjaxController).FullName))
                .AddGridSearch(new GridSearch(DoNetControl.下拉菜单框, true, "Status", "请选择状态", "", 0, GetStatus()))
                .AddGridSearch(new GridSearch(DoNetControl.日期, true, "MinTime", "添加时间", "", 100))
                .AddGridSearch(new GridSearch(DoNetControl.日期, true, "MaxTime", "添加时间", "", 100));

            return grid;
        }
        /// <summary>
        /// 表单提交验证
        /// </summary>
        public static FormValidator GetFormValidator(string groupName)
        {
            // This editable form serves user-side create and edit, and Insert and Update check
            // incoming models against it with group "1". UserID is checked as a character length
            // from 1 up to long.MaxValue written as text. Images allow 0 to 1000 characters, Title
            // 1 to 200 and Content 1 to 5000.
            return  SimpleFormValidator("基本设置", "AfterSalesManager_GetBaseUpdate")
                .SetGroup(groupName)
                .AddFormValidatorItem(op =>
                         op.Creat("用户", "UserID", DoNetControl.单一选择框)
                            .SetParam(typeof(UserSelectOneAjaxController).FullName)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "1", long.MaxValue.ToString(), "请选择用户", true))
                            .SetOnShow("请选择用户", "请选择用户", "请选择用户"))
                .AddFormValidatorItem(op =>
                         op.Creat<AfterSales>("标题", m => m.Title, DoNetControl.单行文本框)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "1", "200", "标题请输入200字符以内", true))
                            .SetOnShow("请输入标题", "请输入标题", "请输入标题"))
                .AddFormValidatorItem(op =>
                         op.Creat<AfterSales>("图片", m => m.Images, DoNetControl.多图片上传)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "0", "1000", "最多上传9张图片", true))
                            .SetOnShow("请上传图片", "请上传图片"))
                .AddFormValidatorItem(op =>
                         op.Creat<AfterSales>("内容", m => m.Content, DoNetControl.可视化内容编辑)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "1", "5000", "内容请输入1-5000字符", true))
                            .SetOnShow("请输入内容", "请输入内容", "请输入内容"));
        }
        /// <summary>
        /// 表单提交验证
        /// </summary>
        public static FormValidator GetViewFormValidator(string groupName)
        {
            // This read-only view shares the form name with the editable one. The user picker is
            // disabled, title and content become read-only text, and images use a viewer.
            // Content's upper bound is raised to long.MaxValue, and read-only rows for add and
            // update time and IP are appended.
            return SimpleFormValidator("基本设置", "AfterSalesManager_GetBaseUpdate")
                .SetGroup(groupName)
                .AddFormValidatorItem(op =>
                         op.Creat("用户", "UserID", DoNetControl.单一选择框)
                            .SetParam(typeof(UserSelectOneAjaxController).FullName)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "1", long.MaxValue.ToString(), "请选择用户", true))
                            .SetOnShow("请选择用户", "请选择用户", "请选择用户")
                            .SetDisable(true)
                            .SetReadOnly(true))
                .AddFormValidatorItem(op =>
                         op.Creat<AfterSales>("标题", m => m.Title, DoNetControl.只读文本框)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "1", "200", "标题请输入200字符以内", true))
                            .SetOnShow("请输入标题", "请输入标题", "请输入标题"))
                .AddFormValidatorItem(op =>
                         op.Creat<AfterSales>("图片", m => m.Images, DoNetControl.图片查看组件)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "0", "1000", "最多上传9张图片", true))
                            .SetOnShow("请上传图片", "请上传图片"))
                .AddFormValidatorItem(op =>
                         op.Creat<AfterSales>("内容", m => m.Content, DoNetControl.只读文本框)
                            .SetDefaultValue("")
                            .SetInputValidator(new InputValidator(FormValidType.字符长度范围, "1", long.MaxValue.ToString(), "内容请输入" + long.MaxValue + "字符以内", true))
                            .SetOnShow("请输入内容", "请输入内容", "请输入内容"))
                .AddFormValidatorItem(op =>
                   op.Creat<AfterSales>("创建时间", m => m.AddTime, DoNetControl.只读文本框)
                      .SetDefaultValue("")
                      .SetOnShow("请输入创建时间", "请输入创建时间", "请输入创建时间"))
                .AddFormValidatorItem(op =>
                   op.Creat<AfterSales>("创建IP", m => m.AddIp, DoNetControl.只读文本框)
                      .SetDefaultValue("")
                      .SetOnShow("请输入创建IP", "请输入创建IP", "请输入创建IP"))
                .AddFormValidatorItem(op =>
                   op.Creat<AfterSales>("更新时间", m => m.LastTime, DoNetControl.只读文本框)
                      .SetDefaultValue("")
                      .SetOnShow("请输入更新时间", "请输入更新时间", "请输入更新时间"))
                .AddFormValidatorItem(op =>
                   op.Creat<AfterSales>("更新IP", m => m.LastIp, DoNetControl.只读文本框)
                      .SetDefaultValue("")
                      .SetOnShow("请输入更新IP", "请输入更新IP", "请输入更新IP"));
        }
        /// <summary>
        /// 工单的状态
        /// </summary> 
        /// <returns></returns>
        public static Dictionary<string, string> GetStatus()
        {
           // The enum's name/value list starts from 已创建, and each entry's Key is used as both
           // dictionary key and value, so dropdown options submit status names rather than
           // numbers.
           return AfterSalesStatus.已创建.GetNameValueList().ToDictionary(x => x.Key, x => x.Key);
        }
        /// <summary>
        /// 删除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Removes every cache entry whose key starts with "AfterSales_", so each successful
            // write invalidates all cached ticket data at once.
            CacheHelper.RemoveStart(Command + "_");
        }


        /// <summary>
        ///  新增实现
        /// </summary>
        public static ResultModel Insert(AfterSales model)
        {
            // The result starts as a failure tagged with Command and is only switched to success
            // after the service call returns.
            ResultModel m = new ResultModel(Command, 0, false);

            if (model == null)
            {
                m.Set(false, 1000, "获取信息失败！", null);
                return m;
            }
            #region 字段合法性验证
            // m is replaced by the validator's result, so it is re-tagged with Command after a
            // successful check.
            m = GetFormValidator("1").Check(model);
            if (!m.success) return m;
            m.Set(Command);
            #endregion

            #region 字段默认值
            // Status, reply flag, times and IPs are always set on the server, overwriting anything
            // the client sent. On creation LastTime and LastIp equal AddTime and AddIp, and
            // IsUserLastReport is true because the user opened the ticket.
            model.Status = AfterSalesStatus.已创建;
            model.IsUserLastReport = true;
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            model.LastTime = model.AddTime;
            model.LastIp = model.AddIp;
            #endregion

            // The service returns the new ID, and any value of zero or below is treated as failure
            // with code 1003.
            model.ID = AfterSalesServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                m.Set(true, 1002, "操作成功！", model);
                return m;
            }
            m.Set(false, 1003, "操作失败！", null);
            return m;

        }

        /// <summary>
        /// 修改实现
        /// </summary> 
        public static ResultModel Update(AfterSales model)
        {
            ResultModel m = new ResultModel(Command, 0, false);

            if (model == null)
            {
                m.Set(false, 2000, "获取信息失败！", null);
                return m;
            }
            #region 字段合法性验证
            // The same form as Insert is used, so an update must meet the same field rules.
            m = GetFormValidator("1").Check(model);
            if (!m.success) return m;
            m.Set(Command);
            #endregion


            // The stored record is loaded by the incoming model's ID, and the stored record, not
            // the incoming model, is what gets saved.
            AfterSales _modelOld = GetModelbyId(model.ID);
            // A missing record and a UserID that differs from the stored owner both return 2002,
            // so an update cannot move a ticket to another user.
            if (_modelOld == null || _modelOld.UserID!=model.UserID)
            {
                m.Set(false, 2002, "未找到该信息！", null);
                return m;
            }
            // The form's item list is passed along with both models to carry the submitted values
            // onto the stored record.
            UI.SetChangeValue(_modelOld, model, GetFormValidator("1").GetFormValidatorItemArray());

            _modelOld.LastTime = TimeHelper.Now;
            _modelOld.LastIp = IPUrlHelper.GetIP();

            if (AfterSalesServices.Update(_modelOld))
            {
                RemoveCache();
                m.Set(true, 2003, "操作成功！", _modelOld);
                return m;
            }
            m.Set(false, 2004, "操作失败！", null);
            return m;
        }
        /// <summary>
        /// 管理员更新实现
        /// </summary> 
        public static ResultModel AdminReply(long id, long adminId, AfterSalesHistory model)
        {
            ResultModel m = new ResultModel(Command, 0, false);

            if (model == null)
            {
                m.Set(false, 2000, "获取信息失败！", null);
                return m;
            }
            #region 字段合法性验证
            // The reply is a history entry, checked with AfterSalesHistoryManager's validator
            // chosen by the entry's AfterSalesType.
            m = AfterSalesHistoryManager.GetFormValidator("1",model.AfterSalesType).Check(model);
            if (!m.success) return m;
            m.Set(Command);
            #endregion


            // The ticket comes from the id parameter, not from the history model, and a missing
            // ticket returns 2002.
            AfterSales _modelOld = GetModelbyId(id);
            if (_modelOld == null)
            {
                m.Set(false, 2002, "未找到该信息！", null);
                return m;
            }
            // Any admin reply sets the ticket to 处理中, even one already 已完成, and marks the admin as
            // last writer so the grid hint becomes "等待回复".
            _modelOld.Status = AfterSalesStatus.处理中;
            _modelOld.IsUserLastReport = false;
            _modelOld.LastTime = TimeHelper.Now;
            _modelOld.LastIp = IPUrlHelper.GetIP();

            // The history entry is bound to the ticket and attributed to the given admin. It
            // starts unread with an empty ReadIp, and ReadTime is set to AddTime.
            model.AfterSalesID = _modelOld.ID;
            model.SendFrom = SendFrom.管理员;
            model.UserAdminID = adminId;
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            model.IsRead = false;
            model.ReadTime = model.AddTime;
            model.ReadIp = "";

            // The two-argument service Update saves the ticket changes and the new history entry
            // in one call, and both report 2003 or 2004.
            if (AfterSalesServices.Update(_modelOld,model))
            {
                RemoveCache();
                m.Set(true, 2003, "操作成功！", _modelOld);
                return m;
            }
            m.Set(false, 2004, "操作失败！", null);
            return m;
        }
        /// <summary>
        /// 关闭实现
        /// </summary> 
        public static ResultModel Close(long id, bool isAdmin)
        {
            ResultModel m = new ResultModel(Command, 0, false);
            AfterSales _modelOld = GetModelbyId(id);
            if (_modelOld == null)
            {
                m.Set(false, 2002, "未找到该信息！", null);
                return m;
            }
            // Closing is allowed from any status with no ownership check; only a missing ticket
            // fails.
            _modelOld.Status = AfterSalesStatus.已完成;
            _modelOld.LastTime = TimeHelper.Now;
            _modelOld.LastIp = IPUrlHelper.GetIP();
            // A user close (isAdmin false) leaves IsUserLastReport true and an admin close leaves
            // it false. The grid hint stays empty either way because the status is 已完成.
            _modelOld.IsUserLastReport = !isAdmin;

            // The close notice is stored as a text history entry from the system, with UserAdminID
            // 0.
            AfterSalesHistory model= new AfterSalesHistory();
            model.SendFrom = SendFrom.系统;
            model.UserAdminID = 0;
            model.AfterSalesType = AfterSalesType.Text;
            

            model.AfterSalesID = _modelOld.ID;
            model.IsRead = false;
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            model.ReadTime = TimeHelper.Now;
            model.ReadIp = "";
            // The notice text comes from LangHelper under the Command group with "工单已关闭" as its
            // key and default.
            model.Content = LangHelper.GetLang(0, Command, "工单已关闭", "工单已关闭");

            if (AfterSalesServices.Update(_modelOld, model))
            {
                RemoveCache();
                m.Set(true, 2003, "操作成功！", _modelOld);
                return m;
            }
            m.Set(false, 2004, "操作失败！", null);
            return m;
        }
        /// <summary>
        /// 删除实现
        /// </summary> 
        public static ResultModel DeletebyId(long id, long userId)
        {
            ResultModel m = new ResultModel(Command, 0, false);
            AfterSales _modelOld = GetModelbyId(id);
            // A ticket that no longer exists counts as a successful delete with code 3000, so
            // repeating a delete does not fail.
            if (_modelOld == null)
            {
                m.Set(true, 3000, "操作成功！", 0);
                return m;
            }
            //非本人的不允许操作
            if (_modelOld.UserID != userId)
            {
                m.Set(false, 3100, "这不是您的信息，请刷新后重试！", 0);
                return m;
            }
            if (AfterSalesServices.DeletebyId(id))
            {
                RemoveCache();
                m.Set(true, 3002, "操作成功！", null);
                return m;
            }
            m.Set(false, 3003, "操作失败！", null);
            return m;
        }
        /// <summary>
        /// 删除实现
        /// </summary> 
        public static ResultModel DeletebyId(long id)
        {
            ResultModel m = new ResultModel(Command, 0, false);
            // Same flow as the overload above but without the ownership check, so any existing
            // ticket id is deleted.
            AfterSales _modelOld = GetModelbyId(id);
            if (_modelOld == null)
            {
                m.Set(true, 3000, "操作成功！", 0);
                return m;
            }

            if (AfterSalesServices.DeletebyId(id))
            {
                RemoveCache();
                m.Set(true, 3002, "操作成功！", null);
                return m;
            }
            m.Set(false, 3003, "操作失败！", null);
            return m;
        }

        /// <summary>
        ///批量删除实现
        /// </summary> 
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel m = new ResultModel(Command, 0, false);
            // A null or empty id list is rejected with 4000 before the service is called.
            if (idlist == null || idlist.Count == 0)
            {
                m.Set(false, 4000, "请选择要删除的信息！", null);
                return m;
            }
            // The ids go straight to the service with no existence or ownership check per item.
            if (AfterSalesServices.DeleteList(idlist))
            {
                RemoveCache();
                m.Set(true, 4004, "操作成功！", null);
                return m;
            }
            m.Set(false, 4005, "操作失败！", null);
            return m;
        }

        /// <summary>
        ///  单个取得实体
        /// </summary>
        public static AfterSales GetModelbyId(long ID)
        {
            // Reads straight through the service; Update, AdminReply, Close and both DeletebyId
            // overloads load the stored record through this method.
            return AfterSalesServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 分页索取列表（简单查询）
        /// </summary>
        public static IList<AfterSales> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<AfterSales, object>> linqOrder = null, bool isDesc = false, Expression<Func<AfterSales, bool>> linqWhere = null)
        {
            // This paged query takes one ordering expression and a descending flag, and doCount
            // receives the total number of matching rows.
            return AfterSalesServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 分页索取列表（复杂排序）
        /// </summary>
        public static IList<AfterSales> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<AfterSales, object>>, bool> linqOrder, Expression<Func<AfterSales, bool>> linqWhere = null)
        {
            // Each key of linqOrder is an ordering expression and its bool value marks that key as
            // descending.
            return AfterSalesServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 取得列表（简单排序）
        /// </summary>
        public static IList<AfterSales> GetAllList(int count = 0, Expression<Func<AfterSales, bool>> linqWhere = null, Expression<Func<AfterSales, object>> linqOrder = null, bool isDesc = false)
        {
            // This unpaged query takes count, an optional filter and one ordering expression with
            // a descending flag, and passes them on as given.
            return AfterSalesServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 取得列表（复杂排序）
        /// </summary>
        public static IList<AfterSales> GetAllList(int count, Expression<Func<AfterSales, bool>> linqWhere, Dictionary<Expression<Func<AfterSales, object>>, bool> linqOrder)
        {
            // Same as above, with multiple ordering expressions mapped to their descending flags.
            return AfterSalesServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 得到记录总数
        /// </summary>
        public static long GetCount(Expression<Func<AfterSales, bool>> linqWhere = null)
        {
            // With a null filter, linqWhere is passed through as null unchanged.
            return AfterSalesServices.GetCount(linqWhere);
        }
    }
}
