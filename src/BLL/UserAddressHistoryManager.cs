/*
 * Records each addition or edit of a user shipping address and shows that history in the admin
 * back office. Insert copies a UserAddress into a UserAddressHistory flagged as an add or an edit,
 * checks it against the rules in GetFormValidator, stamps it with time and IP, and stores it.
 * GetGrid builds the admin list with its columns, permission-gated view and delete buttons, and
 * search filters, and it gets the IsEdit filter options from GetStatus. Every successful insert or
 * delete clears the cache entries under the Command prefix through RemoveCache, and the remaining
 * list and count methods pass straight through to the generic data service.
 */
namespace Lanravia.BLL
{
    using Lanravia;
    using Lanravia.DAL;
    using Lanravia.Enum;
    using Lanravia.MySystemData;
    using Lanravia.Models;
    using static Lanravia.UIContextBase;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Web;

    /// <summary>
    /// 用户收货地址
    /// </summary>
    public class UserAddressHistoryManager
    {
        /// <summary>
        /// One prefix shared by the grid's list action, the view link, the delete action, the
        /// permission menu codes, the validator key and the cache key prefix, so renaming it
        /// changes all of them together.
        /// </summary>
        private static string Command = "UserAddressHistory";

        /// <summary>
        /// 得到列表表格控件
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static FlexiGrid GetGrid(long webId)
        {
            // Both lookups are loaded once per grid build and captured by the column lambdas, so
            // rendering rows does not reload them. Country keys are strings, which is why the
            // region column converts CountryID with + "" before the lookup.
            var country = CountryManager.GetDictionaryToEn();
            var province = ProvinceManager.GetDictionaryTo(0);
            // Free-text fields (AsName, the joined first and last name, Phone) are HTML-encoded
            // before display, while ID, UserID and AddIp are emitted as they are. The operation
            // column maps IsEdit false to 添加 (add) and true to 修改 (edit), matching GetStatus.
            var grid = SimpleGrid("Shop_ApiManager", Command + "List").SetUsePager(true).AddGridColumn(new GridColumn("ID", "ID",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return m.ID; }),
              false
              , "left",
              50, false, false, ""))
              .AddGridColumn(new GridColumn("用户ID", "UserID",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return m.UserID; }),
              false
              , "center",
              100, false, false, ""))
              .AddGridColumn(new GridColumn("操作", "IsEdit",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return m.IsEdit ? "修改" : "添加"; }),
              false
              , "left",
              60, false, false, ""))
              .AddGridColumn(new GridColumn("备注名", "AsName",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return EncodingHelper.HtmlEncode(m.AsName); }),
              false
              , "left",
              100, false, false, ""))
              .AddGridColumn(new GridColumn("名字", "FirstName",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return EncodingHelper.HtmlEncode(m.FirstName + " " + m.LastName); }),
              false
              , "left",
              200, false, false, ""))
              .AddGridColumn(new GridColumn("电话", "Phone",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return EncodingHelper.HtmlEncode(m.Phone); }),
              false
              , "left",
              120, false, false, ""))
              .AddGridColumn(new GridColumn("地区", "CountryID",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return country.GetStringValue(m.CountryID + "") + " " + province.GetStringValue(m.ProvinceID); }),
              false
              , "left",
              100, false, false, ""))
              .AddGridColumn(new GridColumn("默认", "IsDefault",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return m.IsDefault ? "默认" : ""; }),
              false
              , "center",
              50, false, false, ""))
              .AddGridColumn(new GridColumn("添加时间", "AddTime",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return TimeHelper.FormatTime(m.AddTime); }),
              false
              , "center",
              120, false, false, ""))
              .AddGridColumn(new GridColumn("添加IP", "AddIp",
              GridServiceFun.Creat<UserAddressHistory>((m) => { return m.AddIp; }),
              false
              , "center",
              100, false, false, ""))

              ;
            //设置按钮
            var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // With no principal or no UserModel, the grid is returned without view or delete
            // buttons, though the search filters are still added.
            if (identity != null && identity.UserModel != null)
            {
                // The per-row view link needs the "UserAddressHistoryView" menu permission, and
                // its {id} placeholder goes with the row ID value function given alongside it.
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "View").success)
                {
                    grid.AddGridColumnButton(
                        new GridColumnButton("Shop_Manager", GridColumnButtonType.a, "查看", "View_ID",
                        GridServiceFun.Creat<UserAddressHistory>((m) => { return m.ID; }),
                        "view", Command + "View?id={id}", "", false, "center", 60, false, false)
                    );
                }
                // Delete is a grid-level ajax button posting to "UserAddressHistoryDelete", shown
                // only with that menu permission. It is added to the grid as a whole, not per row.
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(
                        new GridButton("Shop_ApiManager", GridButtonType.ajax, "Delete", "删除"
                        , Command + "Delete", "delete", " ")
                    );
                }
            }
            // Filters are UserID through the user picker, IsEdit through the GetStatus options,
            // and a MinTime/MaxTime date range, both labelled with the add time.
            grid.AddGridSearch(new GridSearch(DoNetControl.UserSelectOneAjax, false, "UserID", "请选择用户", "", 0, typeof(UserSelectOneAjaxController).FullName, ""))
            .AddGridSearch(new GridSearch(DoNetControl.Select, true, "IsEdit", "请选择状态", "", 0, GetStatus(), ""))
            .AddGridSearch(new GridSearch(DoNetControl.Date, true, "MinTime", "添加时间", "", 100, "", ""))
            .AddGridSearch(new GridSearch(DoNetControl.Date, true, "MaxTime", "添加时间", "", 100, "", ""));
            return grid;
        }

        /// <summary>
        /// 获取状态列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetStatus()
        {
            // Keys come from converting bool to string in C#, so they are "False" and "True". The
            // select filter therefore posts values that parse back as bool, for example "True" for
            // edits.
            var t = new Dictionary<string, string>();
            t.Add(false + "", "添加");
            t.Add(true + "", "修改");
            return t;
        }

        /// <summary>
        /// 获取 表单检测
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="countryId"></param>
        /// <returns></returns>
        public static FormValidator GetFormValidator(string groupName, int countryId)
        {
            // Insert reuses this definition with group "1" to validate history records. countryId
            // only chooses which province options are offered. The first two SetInputValidator
            // arguments are the lower and upper bounds that the messages describe, for example
            // FirstName 1 to 50 and StreetAddress 0 to 1000.
            return SimpleFormValidator("基本设置", Command + "Manager_GetBaseUpdate").SetGroup(groupName)
                  .AddFormValidatorItem(op =>
                      {
                          // UserID must be at least 1, so a record with no user fails validation.
                          // The field is disabled and read-only in the form.
                          op.Creat("用户", "UserID", DoNetControl.UserSelectOneAjax).SetDefaultValue("")
                          .SetParam(typeof(UserSelectOneAjaxController).FullName)
                          .SetOnShow("请选择用户", "请选择用户", "请选择用户")
                          .SetDisable(true).SetReadOnly(true)
                          .SetInputValidator(1, Int64.MaxValue + "", "请选择用户");
                      }).AddFormValidatorItem(op =>
                      {
                          // AsName may be empty (lower bound 0) but is capped at 50.
                          op.Creat("备注名", "AsName", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入备注名", "请输入备注名")
                          .SetInputValidator(0, 50 + "", "备注名请输入50字符以内");
                      }).AddFormValidatorItem(op =>
                      {
                          // FirstName and LastName below both require 1 to 50, so an empty name
                          // fails validation.
                          op.Creat("FirstName", "FirstName", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入FirstName", "请输入FirstName", "请输入FirstName")
                          .SetInputValidator(1, 50 + "", "FirstName请输入1-50字符");
                      }).AddFormValidatorItem(op =>
                      {
                          op.Creat("LastName", "LastName", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入LastName", "请输入LastName", "请输入LastName")
                          .SetInputValidator(1, 50 + "", "LastName请输入1-50字符");
                      }).AddFormValidatorItem(op =>
                      {
                          // Phone is required, with 1 to 20 allowed.
                          op.Creat("联系电话", "Phone", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入联系电话", "请输入联系电话", "请输入联系电话")
                          .SetInputValidator(1, 20 + "", "联系电话请输入1-20字符");
                      })
                      .AddFormValidatorItem(6, op =>
                      {
                          // Country options come from the same dictionary source as the grid's
                          // region column. The lower bound of 1 rejects a CountryID of 0.
                          op.Creat("国家/地区", "CountryID", DoNetControl.selectEn).SetDefaultValue("")
                          .SetParam(CountryManager.GetDictionaryToEn())
                          .SetOnShow("请选择国家/地区", "请选择国家/地区", "")
                          .SetDisable(true).SetReadOnly(true)
                          .SetInputValidator(1, Int64.MaxValue + "", "请选择国家/地区");
                      })
                      .AddFormValidatorItem(6, op =>
                      {
                          // Unlike CountryID, ProvinceID has a lower bound of 0, so an address
                          // with no province still passes.
                          op.Creat("省/直辖市", "ProvinceID", DoNetControl.provinceSelect).SetDefaultValue("")
                          .SetParam(ProvinceManager.GetProvinceChosenList(countryId))
                          .SetOnShow("请选择省/直辖市", "请选择省/直辖市", "")
                          .SetDisable(true).SetReadOnly(true)
                          .SetInputValidator(0, Int64.MaxValue + "", "请选择省/直辖市");
                      })
                      .AddFormValidatorItem(op =>
                      {
                          // City, StreetAddress and ZipCode all have a lower bound of 0 and are
                          // optional, differing only in their caps (50, 1000, 10).
                          op.Creat("城市", "City", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入城市", "请输入城市", "")
                          .SetInputValidator(0, 50 + "", "城市请输入50字符以内");
                      }).AddFormValidatorItem(op =>
                      {
                          op.Creat("详细地址", "StreetAddress", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入详细地址", "请输入详细地址", "")
                          .SetInputValidator(0, 1000 + "", "详细地址1请输入1000字符以内");
                      })
                      .AddFormValidatorItem(op =>
                      {
                          op.Creat("邮编", "ZipCode", DoNetControl.text).SetDefaultValue("")
                          .SetOnShow("请输入邮编", "请输入邮编", "")
                          .SetInputValidator(0, 10 + "", "邮编请输入10字符以内");
                      }).AddFormValidatorItem(op =>
                      {
                          // IsDefault is shown disabled and read-only, with bounds 0 to 10.
                          op.Creat("默认地址", "IsDefault", DoNetControl.select).SetDefaultValue("")
                          .SetOnShow("默认地址|否", "请选择是否默认地址", "")
                          .SetDisable(true).SetReadOnly(true)
                          .SetInputValidator(0, 10 + "", "请选择是否默认地址");
                      });
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Called only after a successful write, so cached lists or counts keyed under
            // "UserAddressHistory_" are rebuilt on the next read.
            CacheHelper.RemoveStart(Command + "_");
        }

        #region 基本操作 

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isEdit"></param>
        /// <returns></returns>
        public static ResultModel Insert(UserAddress item, bool isEdit)
        {
            // Result codes here run from 1000 to 1003: 1000 null input, 1002 stored, 1003 store
            // failed. Validation failures return whatever the validator produced.
            ResultModel m = new ResultModel(Command);
            if (item == null)
            {
                m.Set(false, 1000, "获取信息失败！", null);
                return m;
            }
            // IsEdit is set after the copy, so the caller's flag always wins over anything the
            // copy might have filled in.
            UserAddressHistory history = item.CopyToModel<UserAddressHistory>(new UserAddressHistory());
            history.IsEdit = isEdit;
            // Validation runs on the history copy, not the source address, using its CountryID for
            // the province list. A failed check is returned to the caller unchanged.
            m = GetFormValidator("1", history.CountryID).Check(history, false);
            if (!m.success)
            {
                return m;
            }
            // Resets the result after the successful check so the validator's outcome does not
            // leak into the final result.
            m.Set(Command);
            // Clears any ID carried over from the address copy before storing. The service's
            // returned ID replaces it, and only a value above 0 counts as success.
            history.ID = 0;
            // Time and IP are set here, on the server side, after validation, so the form rules
            // never see them.
            history.AddTime = TimeHelper.Now;
            history.AddIp = IPUrlHelper.GetIP();
            history.ID = UserAddressHistoryServices.Insert(history);
            if (history.ID > 0)
            {
                // The cache is cleared only on success. A failed insert leaves cached history
                // untouched.
                RemoveCache();
                m.Set(true, 1002, "操作成功！", history);
            }
            else
            {
                m.Set(false, 1003, "操作失败！", null);
            }
            return m;
        }

        /// <summary>
        /// 通过Id删除数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long id)
        {
            // Codes run from 3000 to 3003. A missing record returns success with code 3000 and
            // data 0, so deleting twice is not an error and does not clear the cache.
            ResultModel m = new ResultModel(Command);
            // Costs one lookup before the delete. Only when the record exists does the service
            // delete run.
            if (GetModelbyId(id) == null)
            {
                m.Set(true, 3000, "操作成功！", 0);
            }
            else if (UserAddressHistoryServices.DeletebyId(id))
            {
                // An actual delete clears the cache and returns code 3002. If the service reports
                // false, the result is failure code 3003.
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
        /// 删除一个列表数据
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel m = new ResultModel(Command);
            // A null or empty list fails with 4000 before any data access. A non-empty list goes
            // straight to the service, with no per-id existence check.
            if (idlist == null || idlist.Count == 0)
            {
                m.Set(false, 4000, "请选择要删除的信息！", null);
            }
            else if (UserAddressHistoryServices.DeleteList(idlist))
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
        /// 通过id 查找数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static UserAddressHistory GetModelbyId(long ID)
        {
            // Reads through UserAddressHistoryServices directly. DeletebyId relies on a null
            // result here to mean "already gone".
            return UserAddressHistoryServices.GetModelbyId(ID);
        }

        #endregion

        #region 基本继承实现
        //这部分是调用模型的通用方法(这样的好处是当基类修改时，不需要在这里更新相应的代码调用,前提是继续沿用写的方式)
        /// <summary>
        /// 获取一个列表实例
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">总页码</param>
        /// <param name="linqOrder">排序依据</param>
        /// <param name="isDesc">排序方式</param>
        /// <param name="linqWhere">查询依据</param>
        /// <returns>列表实例</returns>
        public static IList<UserAddressHistory> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserAddressHistory, object>> linqOrder = null, bool isDesc = false, Expression<Func<UserAddressHistory, bool>> linqWhere = null)
        {
            // Pages with one order expression plus a single direction flag. The overload below
            // takes several order expressions, each with its own flag.
            return MySystemDataServiceBase<UserAddressHistory>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// 获取一个列表实例
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">总页码</param>
        /// <param name="linqOrder">排序依据(越靠前优先级越高)</param>
        /// <param name="linqWhere">查询依据</param>
        /// <returns>列表实例</returns>
        public static IList<UserAddressHistory> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserAddressHistory, object>>, bool> linqOrder, Expression<Func<UserAddressHistory, bool>> linqWhere = null)
        {
            // The dictionary pairs each order expression with a bool, and per the parameter note
            // earlier entries take priority.
            return MySystemDataServiceBase<UserAddressHistory>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        /// 获取一个列表实例
        /// </summary>
        /// <param name="count">读取数量（如果小于1则后台控制读取数量）</param>
        /// <param name="linqWhere">查询依据</param>
        /// <param name="linqOrder">排序依据</param>
        /// <param name="isDesc">排序方式</param>
        /// <returns>列表实例</returns>
        public static IList<UserAddressHistory> GetAllList(int count = 0, Expression<Func<UserAddressHistory, bool>> linqWhere = null, Expression<Func<UserAddressHistory, object>> linqOrder = null, bool isDesc = false)
        {
            // Unpaged read, with every parameter optional, so GetAllList() with no arguments is
            // valid.
            return MySystemDataServiceBase<UserAddressHistory>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        /// 获取一个列表实例
        /// </summary>
        /// <param name="count">读取数量（如果小于1则后台控制读取数量）</param>
        /// <param name="linqWhere">查询依据</param>
        /// <param name="linqOrder">排序依据(越靠前优先级越高)</param>
        /// <returns>列表实例</returns>
        public static IList<UserAddressHistory> GetAllList(int count, Expression<Func<UserAddressHistory, bool>> linqWhere, Dictionary<Expression<Func<UserAddressHistory, object>>, bool> linqOrder)
        {
            // Unpaged read with the multi-key ordering dictionary. It has no defaults, which keeps
            // it distinct from the overload above.
            return MySystemDataServiceBase<UserAddressHistory>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取对象数量
        /// </summary>
        /// <param name="linqWhere">查询依据</param>
        /// <returns>数量</returns>
        public static long GetCount(Expression<Func<UserAddressHistory, bool>> linqWhere = null)
        {
            // A null condition is passed on as is, so counting with no filter goes through the
            // same call.
            return MySystemDataServiceBase<UserAddressHistory>.GetCount(linqWhere);
        }
        #endregion
    }
}
