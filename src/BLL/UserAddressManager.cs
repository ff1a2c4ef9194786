/*
 * Manages the saved shipping addresses of user accounts, for both the admin back end and the
 * customer-facing pages. It builds the admin grid and the form validators. The write methods run a
 * submitted UserAddress through one of those validators, enforce the per-user limit and ownership,
 * stamp time and IP, and save through UserAddressServices. When the saved address is marked
 * default, they then clear the default flag on that user's other addresses. Every successful write
 * calls RemoveCache, which drops all per-user lists cached by GetListbyLid, so the next read comes
 * from storage again; results are ResultModel values with numeric codes grouped by operation.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;

namespace Lanravia.BLL
{
    /// <summary>
    /// Stateless static class: apart from the Command prefix, all state lives in storage and in the
    /// shared cache, so callers can use any method without setup.
    /// </summary>
    public class UserAddressManager
    {

        /// <summary>
        /// Shared prefix for the grid's list action, the permission menu names (for example
        /// "UserAddressEdit"), the cache keys, the validator names and every ResultModel built
        /// here. Changing it renames all of these at once.
        /// </summary>
        static string Command = "UserAddress";

        #region 后台管理


        /// <summary>
        /// Builds the admin list grid. The webId argument is not read. Columns map each UserAddress
        /// to display text. Free-text fields entered by users are HTML-encoded before display,
        /// while IDs, IP strings and formatted times are shown as they are.
        /// </summary>
        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {
            // Both lookup dictionaries are loaded once per grid build and captured by the region
            // column lambda, so each row costs a dictionary lookup and not a separate query.
            var countries = CountryManager.GetDictionaryToEn();
            var provinces = ProvinceManager.GetDictionaryTo();

            // Only the first column is built with the short GridColumn constructor; the rest pass
            // sortability, alignment and width explicitly.
            var _flexiGrid = UIContextBase.SimpleGrid("Shop_ApiManager", Command + "List")
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<UserAddress>((m) => m.ID)))
                .AddGridColumn(new GridColumn("用户ID", "UserID", GridServiceFun.Creat<UserAddress>((m) => m.UserID), false, "center", 100))
                .AddGridColumn(new GridColumn("备注", "AsName", GridServiceFun.Creat<UserAddress>((m) => EncodingHelper.HtmlEncode(m.AsName)), false, "left", 100))
                .AddGridColumn(new GridColumn("名字", "FirstName", GridServiceFun.Creat<UserAddress>((m) => EncodingHelper.HtmlEncode(m.FirstName + " " + m.LastName)), false, "left", 200))
                .AddGridColumn(new GridColumn("国际区号", "PhoneCode", GridServiceFun.Creat<UserAddress>((m) => EncodingHelper.HtmlEncode(m.PhoneCode)), false, "center", 60))
                .AddGridColumn(new GridColumn("电话", "Phone", GridServiceFun.Creat<UserAddress>((m) => EncodingHelper.HtmlEncode(m.Phone)), false, "left", 120))
                .AddGridColumn(new GridColumn("地区", "CountryID", GridServiceFun.Creat<UserAddress>((m) => countries.GetStringValue(m.CountryID.ToString()) + " " + provinces.GetStringValue(m.ProvinceID)), false, "left", 100))
                .AddGridColumn(new GridColumn("默认", "IsDefault", GridServiceFun.Creat<UserAddress>((m) => { return m.IsDefault ? "默认" : ""; }), false, "center", 50))
                .AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<UserAddress>((m) => TimeHelper.FormatTime(m.AddTime)), false, "center", 120))
                .AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<UserAddress>((m) => m.AddIp), false, "center", 100))
                .AddGridColumn(new GridColumn("更新时间", "LastTime", GridServiceFun.Creat<UserAddress>((m) => TimeHelper.FormatTime(m.LastTime)), false, "center", 120))
                .AddGridColumn(new GridColumn("更新IP", "LastIp", GridServiceFun.Creat<UserAddress>((m) => m.LastIp), false, "center", 100));


            #region 权限按钮
            // Row and toolbar buttons depend on the signed-in admin. With no principal or no user
            // model, the grid is still returned, only without Edit, Add or Delete buttons.
            AuthorizeIdentity<PermissionsAdmin> _Auth = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Each button is checked separately against its own menu name (Command plus Edit, Add
            // or Delete), so an admin may, for example, get Add without Delete.
            if (_Auth != null && _Auth.UserModel != null)
            {
                //编辑
                if (AdminHelper.CheckMenus(_Auth.UserModel, Command + "Edit").success)
                    _flexiGrid.AddGridColumnButton(new GridColumnButton("Shop_Manager", GridColumnButtonType.Ajax, "修改", "Edit_ID", GridServiceFun.Creat<UserAddress>((m) => m.ID), "edit", Command + "Edit?id={id}", ""));

                //添加
                if (AdminHelper.CheckMenus(_Auth.UserModel, Command + "Add").success)
                    _flexiGrid.AddGridButton(new GridButton("Shop_Manager", GridButtonType.Ajax, "Add", "添加", Command + "Add", "add", " "));

                //删除
                if (AdminHelper.CheckMenus(_Auth.UserModel, Command + "Delete").success)
                    _flexiGrid.AddGridButton(new GridButton("Shop_ApiManager", GridButtonType.GridServiceJson, "Delete", "删除", Command + "Delete", "delete", " "));
            }
            #endregion

            // The search bar filters by one user, picked through the same ajax user selector the
            // forms use, and by an add-time range split into MinTime and MaxTime fields.
            _flexiGrid.AddGridSearch(new GridSearch(DoNetControl.ControlChosenOne, true, "UserID", "请选择用户", "", 0, typeof(UserSelectOneAjaxController).FullName))
                .AddGridSearch(new GridSearch(DoNetControl.ControlDateTime, true, "MinTime", "添加时间", "", 100))
                .AddGridSearch(new GridSearch(DoNetControl.ControlDateTime, true, "MaxTime", "添加时间", "", 100));
            // The grid is returned unrendered; the caller decides how to serve it.
            return _flexiGrid;
        }
        /// <summary>
        /// Admin edit form. The same validator object both describes the form and checks submitted
        /// models in Insert and Update, which always pass group "1". The countryId only decides
        /// which provinces are offered and whether a province is required.
        /// </summary>
        public static UIContextBase.FormValidator GetFormValidator(string groupName, int countryId)
        {
            // Fetched once and captured by the province item below, where it sets both the option
            // list and whether a validator is attached.
            var _provinceList = ProvinceManager.GetProvinceChosenList(countryId);
            return UIContextBase.SimpleFormValidator("基本设置", "UserAddressManager_GetBaseUpdate").SetGroup(groupName)
                .AddFormValidatorItem((op) =>
                {
                    // The validator bounds are passed as strings; for UserID the range runs from
                    // "1" to long.MaxValue, so the unselected default of "" or 0 cannot pass.
                    op.Creat("用户", "UserID", DoNetControl.ControlChosenOne).SetDefaultValue("").SetParam(typeof(UserSelectOneAjaxController).FullName).SetOnShow("请选择用户", "请选择用户", "请选择用户")
                       .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", long.MaxValue.ToString(), "请选择用户"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("备注名", "AsName", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入备注名", "请输入备注名", "请输入备注名")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "备注名请输入50字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    // The text items pair their bounds with their messages; FirstName, for
                    // example, uses "1" and "50" next to a message asking for 1 to 50 characters.
                    op.Creat("FirstName", "FirstName", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入FirstName", "请输入FirstName", "请输入FirstName")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "FirstName请输入1-50字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("LastName", "LastName", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入LastName", "请输入LastName", "请输入LastName")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "LastName请输入1-50字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    // Insert and Update strip spaces and '+' signs from PhoneCode before this
                    // check runs, so a typed "+86" is validated and stored as "86".
                    op.Creat("国际区号", "PhoneCode", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入国际区号", "请输入国际区号", "请输入国际区号")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "10", "国际区号请输入1-10字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("联系电话", "Phone", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入联系电话", "请输入联系电话", "请输入联系电话")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "20", "联系电话请输入1-20字符"));
                })
                .AddFormValidatorItem(6, (op) =>
                {
                    // Countries are offered from the same dictionary the grid uses for display,
                    // keyed by the string form of CountryID.
                    op.Creat("国家/地区", "CountryID", DoNetControl.ControlSelect).SetDefaultValue("").SetParam(CountryManager.GetDictionaryToEn())
                        .SetOnShow("请选择国家/地区", "请选择国家/地区", "请选择国家/地区")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", long.MaxValue.ToString(), "请选择国家/地区"));
                })
                .AddFormValidatorItem(6, (op) =>
                {
                    // For a country with no provinces, the third SetOnShow message is empty and no
                    // validator is attached on the next line, so ProvinceID is optional there.
                    // With provinces present, the lower bound is "0" and not "1".
                    op.Creat("省/直辖市", "ProvinceID", DoNetControl.ControlChosenSelect).SetDefaultValue("").SetParam(_provinceList)
                          .SetOnShow("请选择省/直辖市", "请选择省/直辖市", _provinceList != null && _provinceList.Count > 0 ? "请选择省/直辖市" : "");
                    // This null-and-count check must match the one in the SetOnShow call above, or
                    // the shown message and the actual check would disagree.
                    if (_provinceList != null && _provinceList.Count > 0)
                        op.SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", long.MaxValue.ToString(), "请选择省/直辖市"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("城市", "City", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入城市", "请输入城市", "请输入城市")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "城市请输入50字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("详细地址", "StreetAddress", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入详细地址", "请输入详细地址", "请输入详细地址")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "1000", "详细地址请输入1000字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("邮编", "ZipCode", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入邮编", "请输入邮编", "请输入邮编")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "10", "邮编请输入10字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    // IsDefault is a bool select whose validator accepts "0" as its lower bound,
                    // so leaving it as "no" passes.
                    op.Creat("默认地址", "IsDefault", DoNetControl.ControlBoolSelect).SetDefaultValue("").SetOnShow("默认地址|否", "请选择是否默认地址", "")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", "10", "请选择是否默认地址"));
                });
        }
        /// <summary>
        /// Read-only admin view form with the same fields as GetFormValidator. The user, country,
        /// province and default flag are disabled and read-only. Several text controls use
        /// ControlTextBtnNo instead of ControlText. The province list is always set from countryId,
        /// even when it is empty.
        /// </summary>
        public static UIContextBase.FormValidator GetViewFormValidator(string groupName, int countryId)
        {
            return UIContextBase.SimpleFormValidator("基本设置", Command + "ViewManager_GetBaseUpdate").SetGroup(groupName)
                .AddFormValidatorItem((op) =>
                {
                    // Disabled and read-only here, so the owning user is displayed but cannot be
                    // changed from this view.
                    op.Creat("用户", "UserID", DoNetControl.ControlChosenOne).SetDefaultValue("").SetParam(typeof(UserSelectOneAjaxController).FullName).SetOnShow("请选择用户", "请选择用户", "请选择用户")
                   .SetDisable(true).SetReadOnly(true).SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", long.MaxValue.ToString(), "请选择用户"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("备注名", "AsName", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入备注名", "请输入备注名", "请输入备注名")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "备注名请输入50字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("FirstName", "FirstName", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入FirstName", "请输入FirstName", "请输入FirstName")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "FirstName请输入1-50字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("LastName", "LastName", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入LastName", "请输入LastName", "请输入LastName")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "LastName请输入1-50字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("国际区号", "PhoneCode", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入国际区号", "请输入国际区号", "请输入国际区号")
                       .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "10", "国际区号请输入1-10字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("联系电话", "Phone", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入联系电话", "请输入联系电话", "请输入联系电话")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "20", "联系电话请输入1-20字符"));
                })
                .AddFormValidatorItem(6, (op) =>
                {
                    op.Creat("国家/地区", "CountryID", DoNetControl.ControlSelect).SetDefaultValue("").SetParam(CountryManager.GetDictionaryToEn())
                        .SetOnShow("请选择国家/地区", "请选择国家/地区", "")
                       .SetDisable(true).SetReadOnly(true).SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", long.MaxValue.ToString(), "请选择国家/地区"));
                })
                .AddFormValidatorItem(6, (op) =>
                {
                    op.Creat("省/直辖市", "ProvinceID", DoNetControl.ControlChosenSelect).SetDefaultValue("").SetParam(ProvinceManager.GetProvinceChosenList(countryId))
                        .SetOnShow("请选择省/直辖市", "请选择省/直辖市", "")
                        .SetDisable(true).SetReadOnly(true).SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", long.MaxValue.ToString(), "请选择省/直辖市"));
                })
                .AddFormValidatorItem((op) =>
                {
                    // City, street and zip accept a lower bound of "0" here, unlike the "1" in the
                    // edit form, and have an empty third SetOnShow message.
                    op.Creat("城市", "City", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入城市", "请输入城市", "")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", "50", "城市请输入50字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("详细地址", "StreetAddress", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入详细地址", "请输入详细地址", "")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", "1000", "详细地址请输入1000字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("邮编", "ZipCode", DoNetControl.ControlTextBtnNo).SetDefaultValue("").SetOnShow("请输入邮编", "请输入邮编", "")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", "10", "邮编请输入10字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("默认地址", "IsDefault", DoNetControl.ControlBoolSelect).SetDefaultValue("").SetOnShow("默认地址|否", "请选择是否默认地址", "")
                        .SetDisable(true).SetReadOnly(true).SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", "10", "请选择是否默认地址"));
                });
        }

        /// <summary>
        /// Removes every cache entry whose key starts with "UserAddress_". That covers the per-user
        /// lists from GetListbyLid, so one write clears the cached lists of all users, not only the
        /// affected one.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }
        /// <summary>
        /// Admin create. Codes: 1000 for a null model, 1001 when the address limit is reached, 1002
        /// for success with the saved model attached, 1003 when storage returns no ID. A failed
        /// validation returns the validator's own result.
        /// </summary>
        public static ResultModel Insert(UserAddress model)
        {
            var m = new ResultModel(Command);
            if (model == null)
                m.Set(false, 1000, "获取信息失败！");
            else
            {
                // Normalizes PhoneCode before validation. For example, null becomes "", and " +86
                // " becomes "+86" after Trim and then "86" after Trim('+'). Leading or trailing
                // '+' characters are removed, but inner ones are kept.
                model.PhoneCode = (model.PhoneCode ?? "").Trim().Trim('+');
                // m is replaced by the validator's result, so a validation failure returns
                // whatever the Check produced and skips the rest.
                m = GetFormValidator("1", model.CountryID).Check(model);
                if (m.success)
                {
                    // Rebinds the successful validation result to Command before later Set calls
                    // reuse it.
                    m.Set(Command);

                    // A MaxAddress of 0 or less turns the per-user limit off.
                    if (ShopConfigManager.GetConfigByCache().MaxAddress > 0)
                    {
                        var userId = model.UserID;
                        // Counts this user's stored addresses. With MaxAddress 5, a user who
                        // already has 5 is refused, while a user with 4 may add a fifth.
                        if (GetCount((li) => li.UserID == userId) >= ShopConfigManager.GetConfigByCache().MaxAddress)
                        {
                            m.Set(false, 1001, string.Format("每个账号最多保存{0}条收货地址！", ShopConfigManager.GetConfigByCache().MaxAddress));
                            // Returns early with code 1001, before the time and IP stamps, so the
                            // submitted model is left unchanged.
                            return m;//原样返回
                        }
                    }

                    // The Last fields start equal to the Add fields so a new record reads as never
                    // updated.
                    model.AddTime = TimeHelper.Now;
                    model.AddIp = IPUrlHelper.GetIP();
                    model.LastTime = model.AddTime;
                    model.LastIp = model.AddIp;

                    // The service returns the new ID, and an ID above 0 is treated as success.
                    model.ID = UserAddressServices.Insert(model);
                    if (model.ID > 0)
                    {
                        // The default flag is made unique per user by clearing it on every other
                        // address of the same user after the insert. Comparing against the new ID
                        // keeps the saved record out of the list.
                        if (model.IsDefault)
                        {
                            var userId = model.UserID;
                            var currentId = model.ID;
                            // A count of 0 is passed and the filter alone limits the result, so
                            // the list loaded here holds the user's other addresses.
                            var _list = GetAllList(0, item => item.UserID == userId && item.ID != currentId);
                            if (_list != null)
                            {
                                foreach (var li in _list)
                                    li.IsDefault = false;
                                // The whole list is written back, including addresses that were
                                // not default before.
                                UserAddressServices.UpdateList(_list);
                            }
                        }

                        // Cleared only after a successful insert, so a failed insert leaves any
                        // cached list in place.
                        RemoveCache();
                        m.Set(true, 1002, "操作成功！", model);
                    }
                    else
                        m.Set(false, 1003, "操作失败！");
                }
            }
            return m;
        }
        /// <summary>
        /// Admin update. Codes: 2000 for a null model, 2002 when the record is missing or belongs
        /// to another user, 2003 for success with the stored record attached, 2004 when the storage
        /// update fails.
        /// </summary>
        public static ResultModel Update(UserAddress model)
        {
            var m = new ResultModel(Command);
            if (model == null)
                m.Set(false, 2000, "获取信息失败！");
            else
            {
                model.PhoneCode = (model.PhoneCode ?? "").Trim().Trim('+');
                m = GetFormValidator("1", model.CountryID).Check(model);
                if (m.success)
                {
                    m.Set(Command);
                    // The stored record is loaded and changed instead of the submitted one, so
                    // fields the form does not carry keep their stored values.
                    UserAddress _m = GetModelbyId(model.ID);
                    // The submitted UserID must match the stored owner, so an address cannot be
                    // moved to another user through this method.
                    if (_m == null || _m.UserID != model.UserID)
                        m.Set(false, 2002, "未找到该信息！");
                    else
                    {
                        // Copies values from the submitted model onto the stored one, guided by
                        // the edit form's item list. A second validator is built for this because
                        // the one used for Check was not kept.
                        UI.SetChangeValue(_m, model, GetFormValidator("1", model.CountryID).GetFormValidatorItemArray());
                        _m.LastTime = TimeHelper.Now;
                        _m.LastIp = IPUrlHelper.GetIP();

                        if (UserAddressServices.Update(_m))
                        {
                            // Uses the stored record's flag after the copy, so the other addresses
                            // are cleared only when this address ends up as the default.
                            if (_m.IsDefault)
                            {
                                var userId = _m.UserID;
                                var currentId = _m.ID;
                                var _list = GetAllList(0, item => item.UserID == userId && item.ID != currentId);
                                if (_list != null)
                                {
                                    foreach (var li in _list)
                                        li.IsDefault = false;
                                    UserAddressServices.UpdateList(_list);
                                }
                            }

                            // Clears the cache only after a successful update.
                            RemoveCache();
                            m.Set(true, 2003, "操作成功！", _m);
                        }
                        else
                            m.Set(false, 2004, "操作失败！");
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Delete on behalf of a user. A missing record counts as success (code 3000), so deleting
        /// twice does not report an error. A record owned by someone else gives 3100 and is left in
        /// place.
        /// </summary>
        public static ResultModel DeletebyId(long id, long userId)
        {
            var m = new ResultModel(Command);
            var model = GetModelbyId(id);
            if (model == null)
                m.Set(true, 3000, "操作成功！", 0);
            else if (model.UserID != userId)
                m.Set(false, 3100, "这不是您的信息，请刷新后重试！", 0);
            else if (UserAddressServices.DeletebyId(id))
            {
                RemoveCache();
                m.Set(true, 3002, "操作成功！");
            }
            else
                m.Set(false, 3003, "操作失败！");
            return m;
        }
        /// <summary>
        /// Admin delete with no owner check. It has the same 3000, 3002 and 3003 outcomes as the
        /// user overload.
        /// </summary>
        public static ResultModel DeletebyId(long id)
        {
            var m = new ResultModel(Command);
            if (GetModelbyId(id) == null)
                m.Set(true, 3000, "操作成功！", 0);
            else if (UserAddressServices.DeletebyId(id))
            {
                RemoveCache();
                m.Set(true, 3002, "操作成功！");
            }
            else
                m.Set(false, 3003, "操作失败！");
            return m;
        }
        /// <summary>
        /// Bulk delete by ID list, with no existence or ownership check. A null or empty list is
        /// refused with 4000 before storage is touched.
        /// </summary>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            var m = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
                m.Set(false, 4000, "请选择要删除的信息！");
            else if (UserAddressServices.DeleteList(idlist))
            {
                RemoveCache();
                m.Set(true, 4004, "操作成功！");
            }
            else
                m.Set(false, 4005, "操作失败！");
            return m;
        }

        /// <summary>
        /// Reads straight from the service with no caching. Insert, Update and the delete paths
        /// rely on this to see the current stored owner.
        /// </summary>
        public static UserAddress GetModelbyId(long ID)
        {
            return UserAddressServices.GetModelbyId(ID);
        }
        /// <summary>
        /// Returns one default address for the user, or null. It asks for a single row ordered by
        /// LastTime with isDesc true, so if several addresses are flagged default, the most
        /// recently updated one is returned.
        /// </summary>
        public static UserAddress GetDefaultbyUserId(long userId)
        {
            var _list = GetAllList(1, m => m.UserID == userId && m.IsDefault, (m) => m.LastTime, true);
            if (_list != null && _list.Any())
                return _list[0];
            return null;
        }
        /// <summary>
        /// Paged query with an out total count, one order expression and a direction flag; it
        /// forwards unchanged to the shared data service.
        /// </summary>
        public static IList<UserAddress> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserAddress, object>> linqOrder = null, bool isDesc = false, Expression<Func<UserAddress, bool>> linqWhere = null)
        {
            return MySystemDataServiceBase<UserAddress>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// Paged query whose order is a dictionary of expressions to direction flags, so several
        /// sort keys can be applied.
        /// </summary>
        public static IList<UserAddress> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserAddress, object>>, bool> linqOrder, Expression<Func<UserAddress, bool>> linqWhere = null)
        {
            return MySystemDataServiceBase<UserAddress>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        /// Count-limited, unpaged query. The write methods call it with a count of 0 and a filter
        /// to fetch a user's other addresses.
        /// </summary>
        public static IList<UserAddress> GetAllList(int count = 0, Expression<Func<UserAddress, bool>> linqWhere = null, Expression<Func<UserAddress, object>> linqOrder = null, bool isDesc = false)
        {
            return MySystemDataServiceBase<UserAddress>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        /// Count-limited query with multi-key ordering, used by GetListbyLid.
        /// </summary>
        public static IList<UserAddress> GetAllList(int count, Expression<Func<UserAddress, bool>> linqWhere, Dictionary<Expression<Func<UserAddress, object>>, bool> linqOrder)
        {
            return MySystemDataServiceBase<UserAddress>.GetAllList(count, linqWhere, linqOrder);
        }
        /// <summary>
        /// Counts stored rows matching the filter, or all rows when it is null. Insert and
        /// AddAddress use it for the MaxAddress limit.
        /// </summary>
        public static long GetCount(Expression<Func<UserAddress, bool>> linqWhere = null)
        {
            return MySystemDataServiceBase<UserAddress>.GetCount(linqWhere);
        }

        /// <summary>
        /// Returns a user's addresses from a per-user cache entry, loading and storing them on a
        /// miss. For user 42 the key is "UserAddress_Cache_42", which starts with the prefix
        /// RemoveCache clears.
        /// </summary>
        public static IList<UserAddress> GetListbyLid(long userId)
        {
            // The cast assumes whatever sits under this key was stored by this method as an IList
            // of UserAddress.
            var list = (IList<UserAddress>)CacheHelper.Get(Command + "_Cache_" + userId.ToString());
            if (list == null)
            {
                // MaxAddress caps how many rows are loaded. The order puts the default address
                // first, then newer additions, with ID as the final tie-breaker, all passed with
                // the flag true.
                var _config = ShopConfigManager.GetConfigByCache();
                //地址没有子分类，因为只有几个地址左右，所以取出全部
                list = GetAllList(_config.MaxAddress, li => li.UserID == userId, new Dictionary<Expression<Func<UserAddress, object>>, bool>
                    {
                        { (model) => model.IsDefault, true },
                        { (model) => model.AddTime, true },
                        { (model) => model.ID, true }
                    });
                // A null result is not cached, so the next call queries again. A non-null list
                // stays cached for 365 days unless a write calls RemoveCache first.
                if (list != null)
                    CacheHelper.Set(Command + "_Cache_" + userId.ToString(), list, new TimeSpan(365, 0, 0, 0));
            }
            return list;
        }

        #endregion

        #region 前端提交专属
        /// <summary>
        /// Customer-facing form. It has no UserID item, so the caller must set the owner on the
        /// model. AddAddress and UpdateAddress use it both to check input and to choose which
        /// fields to copy.
        /// </summary>
        public static UIContextBase.FormValidator GetAddFormValidator(string groupName, int countryId)
        {
            // As in the admin form, whether provinces exist for the country decides whether
            // ProvinceID gets a validator.
            var _provinceList = ProvinceManager.GetProvinceChosenList(countryId);
            var fv = UIContextBase.SimpleFormValidator("基本信息", Command + "ManagerGetAddFormValidator").SetGroup(groupName);
            fv.AddFormValidatorItem((op) =>
                {
                    op.Creat("备注名", "AsName", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入备注名", "请输入备注名", "请输入备注名")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "备注名请输入50字符以内"));
                })
                .AddFormValidatorItem(6, (op) =>
                {
                    op.Creat("国家/地区", "CountryID", DoNetControl.ControlSelect).SetDefaultValue("").SetParam(CountryManager.GetDictionaryToEn())
                        .SetOnShow("请选择国家/地区", "请选择国家/地区", "请选择国家/地区")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", long.MaxValue.ToString(), "请选择国家/地区"));
                })
                .AddFormValidatorItem(6, (op) =>
                {
                    op.Creat("省/直辖市", "ProvinceID", DoNetControl.ControlChosenSelect).SetDefaultValue("").SetParam(_provinceList)
                          .SetOnShow("请选择省/直辖市", "请选择省/直辖市", _provinceList != null && _provinceList.Count > 0 ? "请选择省/直辖市" : "");
                    // Must stay in step with the SetOnShow condition above, so the prompt and the
                    // check agree for countries without provinces.
                    if (_provinceList != null && _provinceList.Count > 0)
                        op.SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", long.MaxValue.ToString(), "请选择省/直辖市"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("城市", "City", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入城市", "请输入城市", "请输入城市")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "城市请输入50字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("详细地址", "StreetAddress", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入详细地址", "请输入详细地址", "请输入详细地址")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "1000", "详细地址请输入1000字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("邮编", "ZipCode", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入邮编", "请输入邮编", "请输入邮编")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "10", "邮编请输入10字符以内"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("FirstName", "FirstName", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入FirstName", "请输入FirstName", "请输入FirstName")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "FirstName请输入1-50字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("LastName", "LastName", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入LastName", "请输入LastName", "请输入LastName")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "50", "LastName请输入1-50字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("国际区号", "PhoneCode", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入国际区号", "请输入国际区号", "请输入国际区号")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "10", "国际区号请输入1-10字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("联系电话", "Phone", DoNetControl.ControlText).SetDefaultValue("").SetOnShow("请输入联系电话", "请输入联系电话", "请输入联系电话")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "1", "20", "联系电话请输入1-20字符"));
                })
                .AddFormValidatorItem((op) =>
                {
                    // Same bool select as the admin form; lower bound "0" allows a non-default
                    // address.
                    op.Creat("默认地址", "IsDefault", DoNetControl.ControlBoolSelect).SetDefaultValue("").SetOnShow("默认地址|否", "请选择是否默认地址", "")
                        .SetInputValidator(new InputValidator(FormValidType.InputValidator, "0", "10", "请选择是否默认地址"));
                });
            // Returned as a fresh validator on each call, built from the current country and
            // province lists.
            return fv;
        }
        /// <summary>
        /// Customer create. It mirrors Insert, but also writes a member log entry and an address
        /// history row. It reports the limit with code 1101 instead of 1001 and does not return
        /// early.
        /// </summary>
        public static ResultModel AddAddress(UserAddress model)
        {
            var m = new ResultModel(Command);
            if (model == null)
                m.Set(false, 1000, "获取信息失败！");
            else
            {
                // Normalized before the copy below, so the copy carries the cleaned PhoneCode, for
                // example "+1" becoming "1".
                model.PhoneCode = (model.PhoneCode ?? "").Trim().Trim('+');
                // Replaces the caller's object with a new UserAddress built by CopyToModel. Later
                // changes, including the assigned ID, land on this new object and not on the
                // caller's instance.
                model = model.CopyToModel<UserAddress>(new UserAddress());
                m = GetAddFormValidator("1", model.CountryID).Check(model);
                if (m.success)
                {
                    m.Set(Command);

                    // Captured in a local so the counting and default-clearing lambdas filter on a
                    // plain value.
                    var userId = model.UserID;
                    var maxadd = ShopConfigManager.GetConfigByCache().MaxAddress;
                    // Short-circuit order matters: with MaxAddress at 0 or below, the count query
                    // is skipped entirely.
                    if (maxadd > 0 && GetCount((l) => l.UserID == userId) >= maxadd)
                        m.Set(false, 1101, "每位用户仅允许创建" + maxadd + "条收货地址！");
                    else
                    {
                        model.AddTime = TimeHelper.Now;
                        model.AddIp = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIp = model.AddIp;

                        model.ID = UserAddressServices.Insert(model);
                        if (model.ID > 0)
                        {
                            // The member log is written only when the owner account exists; a
                            // missing account does not fail the insert.
                            var _userm = MemberUsersManager.GetModelbyId(userId);
                            if (_userm != null)
                                MemberUserLogManager.Insert(MemberUsersLogType.BasicInfoEdit, _userm.ID, _userm.Mobile, _userm.Email, _userm.UserName, "添加收货地址！");

                            // Records the new address in history with false here, while
                            // UpdateAddress passes true.
                            UserAddressHistoryManager.Insert(model, false);
                            // Clears the default flag on the user's other addresses, using the
                            // same local userId and the new ID.
                            if (model.IsDefault)
                            {
                                var currentId = model.ID;
                                var _list = GetAllList(0, item => item.UserID == userId && item.ID != currentId);
                                if (_list != null)
                                {
                                    foreach (var li in _list)
                                        li.IsDefault = false;
                                    UserAddressServices.UpdateList(_list);
                                }
                            }

                            RemoveCache();
                            m.Set(true, 1002, "操作成功！", model);
                        }
                        else
                            m.Set(false, 1003, "操作失败！");
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Customer update. Unlike Update, it writes a member log entry and a history row. It
        /// decides whether to clear other defaults from the submitted model's IsDefault and not
        /// from the stored record's.
        /// </summary>
        public static ResultModel UpdateAddress(UserAddress model)
        {
            var m = new ResultModel(Command);
            if (model == null)
                m.Set(false, 2000, "获取信息失败！");
            else
            {
                model.PhoneCode = (model.PhoneCode ?? "").Trim().Trim('+');
                // Checked against the customer form, which has no UserID item, so the ownership
                // comparison below rests on the UserID the caller set on the model.
                m = GetAddFormValidator("1", model.CountryID).Check(model);
                if (m.success)
                {
                    m.Set(Command);
                    // Loads the stored record to enforce ownership and to receive the changes, so
                    // fields outside the customer form stay as stored.
                    UserAddress _m = GetModelbyId(model.ID);
                    if (_m == null || _m.UserID != model.UserID)
                        m.Set(false, 2002, "未找到该信息！");
                    else
                    {
                        // The item list comes from the customer form, so only the fields listed
                        // there are considered for copying from the submitted model.
                        UI.SetChangeValue(_m, model, GetAddFormValidator("1", model.CountryID).GetFormValidatorItemArray());
                        _m.LastTime = TimeHelper.Now;
                        _m.LastIp = IPUrlHelper.GetIP();

                        if (UserAddressServices.Update(_m))
                        {
                            // Captured before the log and history calls so the default-clearing
                            // lambda filters on fixed values.
                            var userId = _m.UserID;
                            var currentId = _m.ID;

                            var _userm = MemberUsersManager.GetModelbyId(userId);
                            if (_userm != null)
                                MemberUserLogManager.Insert(MemberUsersLogType.BasicInfoEdit, _userm.ID, _userm.Mobile, _userm.Email, _userm.UserName, "修改收货地址！");

                            // History takes the stored record after the copy and stamps, so it
                            // reflects the values just saved.
                            UserAddressHistoryManager.Insert(_m, true);
                            // Reads the submitted flag. If the copy above did not set IsDefault on
                            // the stored record, the stored flag and the clearing of the others
                            // could disagree.
                            if (model.IsDefault)
                            {
                                var _list = GetAllList(0, item => item.UserID == userId && item.ID != currentId);
                                if (_list != null)
                                {
                                    foreach (var li in _list)
                                        li.IsDefault = false;
                                    UserAddressServices.UpdateList(_list);
                                }
                            }

                            // Runs after the history and default-clearing steps, so the next
                            // GetListbyLid call rebuilds the list with the new default first.
                            RemoveCache();
                            m.Set(true, 2003, "操作成功！", _m);
                        }
                        else
                            m.Set(false, 2004, "操作失败！");
                    }
                }
            }
            return m;
        }

        #endregion
    }
}
