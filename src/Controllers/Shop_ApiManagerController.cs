/*
 * Serves the shop back office as HTTP POST actions on one API controller. It covers after-sales
 * tickets and their message threads, products, product parameters, SKUs, carts, the shop
 * configuration, delivery addresses and their change history, orders and their logs, delivery-area
 * templates and the freight template. Most actions take one of three shapes. A list action reads
 * paging from posted fields, ANDs optional body filters into an expression and passes it with a
 * sort map to a manager's GetAllList. An add or edit action binds a fresh entity through the
 * manager's form validator and calls Insert or Update. A batch action parses a comma-separated id
 * list. Every mutating action fetches the admin principal first and writes a permissions log entry
 * on both success and failure. The nested Get...Model classes at the end are the body shapes that
 * the list, move and flag actions bind from.
 */
using Lanravia.BLL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Lanravia;
using System.ComponentModel;
using Lanravia.Enum;
using System.Linq.Expressions;
namespace Lanravia.Controllers
{
    /// <summary>
    /// Every action takes webId and is guarded by ApiAdminValidate with a permission key. Product
    /// actions pass true as a second attribute argument and also take webInfoChannelTypeId, which
    /// they forward to ProductManager. The controller keeps no instance state. Each action builds
    /// its own ResultModel, lets a manager replace or fill it, and returns it through
    /// SetCurrentPostLang, so actions can be changed independently of one another.
    /// </summary>
    public class Shop_ApiManagerController : MyApiController
    {
        #region 售后工单
        /// <summary>
        /// 获取售后工单管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesList")]
        [Description("获取售后工单管理列表")]
        public ResultModel AfterSalesList(long webId, [FromBody]GetAfterSalesListModel model)
        {

            // List actions read only and never write a permissions log. This initial ResultModel
            // is always overwritten by the Set call below, so the response reports success true
            // with the grid-formatted page whenever the method returns normally.
            ResultModel resultModel = new ResultModel("AfterSalesList", 0, false);


            // Paging comes from the posted form fields page and rp, not from the body model. page
            // falls back to 1 and rp to 23 when the field is absent.
            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            // Out-of-range values are clamped. A page of 0 or -3 becomes 1. An rp of 0 or 5000
            // becomes 20 rather than 23, so a bad size and a missing size give different page
            // lengths.
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            // pageCount is filled by GetAllList through its out parameter and then handed to
            // ToResultJson with the page index.
            long pageCount = 0;

            // The filter starts from MyExtensions.True, an always-true predicate, and each
            // supplied criterion is ANDed onto it. An empty body therefore lists every ticket,
            // paged.
            Expression<Func<AfterSales, bool>> condition = MyExtensions.True<AfterSales>();
            // UserID is a non-nullable long, so 0, which is also its value when the field is
            // missing, means no user filter rather than user 0.
            if (model.UserID > 0) condition = condition.And(li => li.UserID == model.UserID);


            // Status and both time bounds are nullable, and null skips that filter. MinTime and
            // MaxTime are inclusive, so setting both to the same instant matches only tickets
            // whose AddTime is exactly that instant.
            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);
            if (model.MinTime != null) condition = condition.And(li => li.AddTime >= model.MinTime);
            if (model.MaxTime != null) condition = condition.And(li => li.AddTime <= model.MaxTime);
            // The dictionary is the sort specification passed to GetAllList: LastTime is listed
            // first and ID second, both with the flag true. The ID entry keeps rows with equal
            // LastTime in a fixed relative order across pages.
            IList<AfterSales> list = AfterSalesManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<AfterSales, object>>, bool>() {
                { m=>m.LastTime,true},{ m=>m.ID,true}
            }, condition);
            // ToResultJson combines the column layout from GetGrid(webId) with the page index,
            // pageCount and the fetched rows. The trailing false is passed to Set unchanged.
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(AfterSalesManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑售后工单管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesEdit")]
        [Description("编辑售后工单管理")]
        public ResultModel AfterSalesEdit(long webId)
        {
            // Edit flow: create an empty entity, set its ID from the posted id, bind the posted
            // fields through the validator set "1", then pass the whole entity to Update. A
            // missing id leaves ID at 0, and Update receives it as is.
            ResultModel resultModel = new ResultModel("AfterSalesEditAPI", 0, false);
            // The principal is fetched up front because both log branches read UserModel.ID,
            // UserName and Name from it.
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            AfterSales model = new AfterSales();
            model.ID = PostHelper.GetLong("id", 0);
            // The log title uses only the ID, so it can be composed before the posted fields are
            // bound.
            string logTitle = "修改售后工单管理[ID:" + model.ID + "]";
            UI.GetPostValue(model, AfterSalesManager.GetFormValidator("1").formValidatorArray);
            // Assigning Update's result replaces resultModel entirely. The name given to the
            // constructor above is gone on this path, and success, showMessage and content now
            // come from the manager.
            resultModel = AfterSalesManager.Update(model);
            if (resultModel.success)
            {
                // Success is logged under the AfterSalesList log type with the submitted entity as
                // payload. content is then overwritten with the marker string location, discarding
                // whatever Update returned in it.
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = "location";
            }
            else
            {
                // Failures are logged as well, with the manager's showMessage appended to the
                // title, so a rejected edit still leaves an audit entry.
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加售后工单管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesAdd")]
        [Description("添加售后工单管理")]
        public ResultModel AfterSalesAdd(long webId)
        {
            ResultModel resultModel = new ResultModel("AfterSalesAddAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            AfterSales model = new AfterSales();
            // Unlike the edit path, no id is read, so ID keeps its default when the entity reaches
            // Insert.
            UI.GetPostValue(model, AfterSalesManager.GetFormValidator("1").formValidatorArray);
            // The title is composed after GetPostValue because it reads model.Title, which holds
            // only the fresh entity's value until the posted fields are bound. Moving this line
            // above the bind would log that value instead of the posted title.
            string logTitle = "添加售后工单管理[" + model.Title + "]";
            resultModel = AfterSalesManager.Insert(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                // On success content becomes a query string built from the ticket's UserID. For
                // example, UserID 42 gives ?lid=42.
                resultModel.content = "?lid=" + model.UserID;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除售后工单管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesDelete")]
        [Description("删除售后工单管理")]
        public ResultModel AfterSalesDelete(long webId)
        {
            ResultModel resultModel = new ResultModel("AfterSalesDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // The id field is parsed as a comma-separated list of longs, so 3,8,15 yields [3, 8,
            // 15].
            List<long> id = PostHelper.GetLongList("id", ',');
            // A null or empty list ends the request with code 10000 before anything is deleted or
            // logged. An empty selection therefore leaves no audit entry.
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            // The id list is JSON-encoded into the title, for example [3,8,15], and the list
            // itself is the log payload.
            string logTitle = "删除售后工单管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            // All ids go to DeleteList in one call, which returns a single ResultModel for the
            // batch. The log below records one success or one failure for the whole list.
            resultModel = AfterSalesManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                // On success content is cleared to an empty string.
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }

        #region 关闭
        /// <summary>
        /// 关闭售后工单管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesEdit")]
        [Description("关闭售后工单管理")]
        public ResultModel AfterSalesClose(long webId)
        {
            // Closes ticket id and returns the ticket together with the thread entries the caller
            // does not have yet. It shares the AfterSalesEdit permission key and the
            // AfterSalesEditAPI result name with the edit and reply actions.
            ResultModel resultModel = new ResultModel("AfterSalesEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            // lastId is the highest history ID the client already holds. The default of 0 asks for
            // every entry of the thread.
            long lastId = PostHelper.GetLong("lastId", 0);
            string logTitle = "关闭售后工单管理[ID:" + id + "]";
            // Close is called with true as its second argument. On success the code below expects
            // resultModel.content to hold the ticket and reads it back with an as-cast.
            resultModel = AfterSalesManager.Close(id, true);
            if (resultModel.success)
            {
                // This success log carries no payload argument, unlike the edit and delete
                // actions.
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                AfterSales afterSales = resultModel.content as AfterSales;
                // The ticket owner's member record is loaded once and shared by every user-sent
                // entry in the projection below. It may be null, in which case user entries get an
                // empty name and the default avatar.
                var member = MemberUsersManager.GetModelbyId(afterSales.UserID);
                // adminList caches admin lookups for this request, keyed by admin ID. A thread in
                // which an existing admin 7 replied five times costs one GetModelbyId call. The
                // dictionary is created per call, so nothing is shared between requests.
                var adminList = new Dictionary<long, PermissionsAdmin>();
                // content is replaced by an anonymous object: history is the ticket DTO and record
                // is the projected thread.
                resultModel.content = new
                {
                    history = new Lanravia.DTO.AfterSales(afterSales),
                    record = AfterSalesHistoryManager.GetAllList(0, m => m.AfterSalesID == id && m.ID > lastId, m => m.ID)?.Select((li) =>
                    {
                        var item = new Lanravia.DTO.AfterSalesHistory(li);
                        // User-sent entries are checked against the ticket owner. An entry whose
                        // UserAdminID differs from the ticket's UserID gets an ErrorTips warning
                        // and a name showing the entry's own user ID. A matching entry shows the
                        // owner's e-mail.
                        if (li.SendFrom == SendFrom.用户)
                        {
                            if (li.UserAdminID != afterSales.UserID)
                            {
                                item.ErrorTips = "当前信息提交人与工单提交人不一致";
                                item.Name = "本信息用户ID:" + li.UserAdminID.ToString();
                            }
                            else
                            {
                                item.Name = member == null ? "" : member.Email;
                            }
                            // The avatar always comes from the ticket owner's member record, even
                            // for a mismatched entry, and falls back to the default image when no
                            // member was found.
                            item.Avatar = member == null ? "/scripts/images/avatar.png" : member.GetAvatar();
                        }
                        else if (li.SendFrom == SendFrom.管理员)
                        {
                            // GetValueOrDefault returns null both for an absent key and for a
                            // stored null, so both cause a lookup. An admin ID that resolves to
                            // nothing is therefore queried again each time it appears.
                            if (adminList.GetValueOrDefault(li.UserAdminID) == null)
                            {
                                adminList[li.UserAdminID] = PermissionsAdminManager.GetModelbyId(li.UserAdminID);
                            }
                            PermissionsAdmin adminInfo = adminList.GetValueOrDefault(li.UserAdminID);
                            // Name and ProfilePhoto come from the cached admin record. A missing
                            // admin gets an empty name and the default avatar path.
                            item.Name = adminInfo == null ? "" : adminInfo.Name;
                            item.Avatar = adminInfo == null ? "/scripts/images/avatar.png" : adminInfo.ProfilePhoto;
                        }
                        else
                        {
                            // Any SendFrom value other than user or administrator is shown under
                            // the system label, and no avatar is set for it here.
                            item.Name = "系统";
                        }
                        return item;
                    })
                };
            }
            else
            {
                // On failure content keeps whatever Close returned, and no thread projection is
                // attached.
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion
        #region 回复
        /// <summary>
        /// 回复售后工单管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesEdit")]
        [Description("回复售后工单管理")]
        public ResultModel AfterSalesReply(long webId)
        {
            // Stores an admin reply on ticket id. Like AfterSalesClose, it then returns the ticket
            // and the thread entries with IDs above lastId.
            ResultModel resultModel = new ResultModel("AfterSalesEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            long lastId = PostHelper.GetLong("lastId", 0);
            AfterSalesHistory model = new AfterSalesHistory();
            // The message type is read before binding because GetFormValidator takes it as an
            // argument, so the validator used for the bind depends on it. When AfterSalesType is
            // not posted, Text is used.
            model.AfterSalesType = PostHelper.GetEnum<Lanravia.Enum.AfterSalesType>("AfterSalesType", Lanravia.Enum.AfterSalesType.Text);
            string logTitle = "回复售后工单管理[ID:" + id + "]";
            // The validator comes from AfterSalesHistoryManager, not AfterSalesManager, because
            // the bound entity is a history entry rather than a ticket.
            UI.GetPostValue(model, Lanravia.BLL.AfterSalesHistoryManager.GetFormValidator("1", model.AfterSalesType).formValidatorArray);
            // The replying admin's ID is passed as 0 when the principal has no UserModel. The
            // ticket id and the bound reply entity are passed alongside it.
            resultModel = AfterSalesManager.AdminReply(id, principal.UserModel?.ID ?? 0, model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                // As in close, a successful AdminReply is expected to leave the ticket in content
                // for the cast to read.
                AfterSales afterSales = resultModel.content as AfterSales;
                var member = MemberUsersManager.GetModelbyId(afterSales.UserID);
                var adminList = new Dictionary<long, PermissionsAdmin>();
                resultModel.content = new
                {
                    history = new Lanravia.DTO.AfterSales(afterSales),
                    record = AfterSalesHistoryManager.GetAllList(0, m => m.AfterSalesID == id && m.ID > lastId, m => m.ID)?.Select((li) =>
                    {
                        var item = new Lanravia.DTO.AfterSalesHistory(li);
                        if (li.SendFrom == SendFrom.用户)
                        {
                            if (li.UserAdminID != afterSales.UserID)
                            {
                                item.ErrorTips = "当前信息提交人与工单提交人不一致";
                                item.Name = "本信息用户ID:" + li.UserAdminID.ToString();
                            }
                            else
                            {
                                item.Name = member == null ? "" : member.Email;
                            }
                            item.Avatar = member == null ? "/scripts/images/avatar.png" : member.GetAvatar();
                        }
                        else if (li.SendFrom == SendFrom.管理员)
                        {
                            // The per-call admin cache behaves as in close: a null result is not
                            // remembered, so an unknown admin ID is looked up again for each of
                            // its entries.
                            if (adminList.GetValueOrDefault(li.UserAdminID) == null)
                            {
                                adminList[li.UserAdminID] = PermissionsAdminManager.GetModelbyId(li.UserAdminID);
                            }
                            PermissionsAdmin adminInfo = adminList.GetValueOrDefault(li.UserAdminID);
                            item.Name = adminInfo == null ? "" : adminInfo.Name;
                            item.Avatar = adminInfo == null ? "/scripts/images/avatar.png" : adminInfo.ProfilePhoto;
                        }
                        else
                        {
                            item.Name = "系统";
                        }
                        return item;
                    })
                };
            }
            else
            {
                // On failure the reply is logged with the manager's message, and no thread
                // projection replaces content.
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesLogType.AfterSalesList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion
        #region 获取售后记录
        /// <summary>
        /// 获取售后工单信息列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesEdit")]
        [Description("获取售后工单信息列表")]
        public ResultModel AfterSalesHistoryLast(long webId, [FromBody]GetAfterSalesHistoryLastModel model)
        {
            // Returns up to 20 thread entries of one ticket that are older than a cursor. Unlike
            // the other list actions it ignores the posted page and rp fields: the page index is
            // fixed at 1 and the size at 20, and lastId works as the cursor.
            ResultModel resultModel = new ResultModel("AfterSalesHistoryLast", 0, false);
            int pageIndex = 1;
            int pageSize = 20;
            long pageCount = 0;
            // A ticket that cannot be found yields code 1000 and no history or record list.
            var afterSales = AfterSalesManager.GetModelbyId(model.id);
            if (afterSales == null)
            {
                resultModel.Set(false, 1000, "未找到该信息!");
            }
            else
            {
                Lanravia.DTO.AfterSales afterSalesDto = new Lanravia.DTO.AfterSales(afterSales);
                Expression<Func<AfterSalesHistory, bool>> condition = MyExtensions.True<AfterSalesHistory>();
                condition = condition.And(li => li.AfterSalesID == model.id);
                // When lastId is above 0, only entries with a smaller ID qualify; a lastId of 0
                // places no upper bound. With entries 1 to 50 and lastId 31, entries 1 to 30 are
                // the candidates.
                if (model.lastId > 0) condition = condition.And(li => li.ID < model.lastId);
                // Page 1 of the candidates is fetched, sorted by ID with the flag true. The page
                // index never changes, so reaching further back depends on the client sending a
                // smaller lastId on each call.
                IList<AfterSalesHistory> record = AfterSalesHistoryManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<AfterSalesHistory, object>>, bool>() {
                { m=>m.ID,true}
            }, condition);
                // member and adminList play the same roles as in AfterSalesClose: the owner's
                // record for user-sent entries and a per-call cache for admin entries.
                var member = MemberUsersManager.GetModelbyId(afterSales.UserID);
                var adminList = new Dictionary<long, PermissionsAdmin>();
                resultModel.Set(true, 0, "获取数据成功！", new
                {
                    pageCount = pageCount,
                    hasPage = pageCount > pageSize,
                    history = afterSalesDto,
                    record = record == null ? null : record.Select((li) =>
                    {
                        var historyItem = new Lanravia.DTO.AfterSalesHistory(li);
                        if (li.SendFrom == SendFrom.用户)
                        {
                            if (li.UserAdminID != afterSales.UserID)
                            {
                                historyItem.ErrorTips = "当前信息提交人与工单提交人不一致";
                                historyItem.Name = "本信息用户ID:" + li.UserAdminID.ToString();
                            }
                            else
                            {
                                historyItem.Name = member == null ? "" : member.Email;
                            }
                            historyItem.Avatar = member == null ? "/scripts/images/avatar.png" : member.GetAvatar();
                        }
                        else if (li.SendFrom == SendFrom.管理员)
                        {
                            if (adminList.GetValueOrDefault(li.UserAdminID) == null)
                            {
                                adminList[li.UserAdminID] = PermissionsAdminManager.GetModelbyId(li.UserAdminID);
                            }
                            PermissionsAdmin adminInfo = adminList.GetValueOrDefault(li.UserAdminID);
                            historyItem.Name = adminInfo == null ? "" : adminInfo.Name;
                            historyItem.Avatar = adminInfo == null ? "/scripts/images/avatar.png" : adminInfo.ProfilePhoto;
                        }
                        else
                        {
                            historyItem.Name = "系统";
                        }
                        return historyItem;
                    }).Reverse().ToList()
                });
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion

        /// <summary>
        /// 删除售后工单信息
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("AfterSalesDelete")]
        [Description("删除售后工单信息")]
        public ResultModel AfterSalesHistoryDelete(long webId)
        {
            // Deletes individual thread entries by id. The empty-selection guard and the success
            // and failure logging match AfterSalesDelete, but entries go under the
            // AfterSalesHistoryList log type.
            ResultModel resultModel = new ResultModel("AfterSalesHistoryDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除售后工单信息[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = AfterSalesHistoryManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesHistoryLogType.AfterSalesHistoryList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.AfterSalesHistoryLogType.AfterSalesHistoryList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion 售后工单
        #region 商品信息管理
        /// <summary>
        /// 获取商品信息管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductList", true)]
        [Description("获取商品信息管理列表")]
        public ResultModel ProductList(long webId, long webInfoChannelTypeId, [FromBody]GetProductListModel model)
        {

            // Lists products scoped by both webId and webInfoChannelTypeId. Besides the posted
            // filters, it keeps only products whose channel belongs to that site and channel type.
            ResultModel resultModel = new ResultModel("ProductList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<Product, bool>> condition = MyExtensions.True<Product>();
            // title is a substring match on the product title, and a whitespace-only title counts
            // as no filter.
            if (!string.IsNullOrWhiteSpace(model.title)) condition = condition.And(li => li.title.Contains(model.title));
            // A channelId of 0 means all channels, but the channel-scope restriction further down
            // still applies.
            if (model.channelId > 0) condition = condition.And(li => li.channelId == model.channelId);

            // isTop and Status are nullable booleans, and null matches either value. The addTime
            // bounds below are inclusive.
            if (model.isTop != null) condition = condition.And(li => li.isTop == model.isTop);

            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);
            if (model.MinTime != null) condition = condition.And(li => li.addTime >= model.MinTime);
            if (model.MaxTime != null) condition = condition.And(li => li.addTime <= model.MaxTime);

            // The channels of this site and type come back as a dictionary from channel ID to
            // Channel, and only its keys are used.
            Dictionary<long, Channel> channelList = Lanravia.BLL.ChannelManager.GetAllIDTitleByType(webId, webInfoChannelTypeId, null, false, false);
            // If the dictionary is null the ID list falls back to empty. The Contains test then
            // rejects every product, so an unknown site or type returns an empty page rather than
            // every product.
            var channelIdList = channelList?.Select((m) =>
            {
                return m.Key;
            }) ?? new List<long>();
            // This restriction is always ANDed in, even when channelId is given. With scoped
            // channels {4, 9}, channelId 9 keeps channel 9's products, while channelId 12 keeps
            // nothing.
            condition = condition.And(li => channelIdList.Contains(li.channelId));

            // The sort lists isTop first, then sortTime, then ID, each with the flag true.
            IList<Product> list = ProductManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<Product, object>>, bool>() {
                { m=>m.isTop,true},{ m=>m.sortTime,true}, { m=>m.ID,true}
            }, condition);
            // Unlike most grids in this controller, ProductManager.GetGrid also takes the channel
            // type.
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ProductManager.GetGrid(webId, webInfoChannelTypeId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑商品信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductEdit", true)]
        [Description("编辑商品信息管理")]
        public ResultModel ProductEdit(long webId, long webInfoChannelTypeId)
        {
            // Follows the same edit flow as AfterSalesEdit. webId and webInfoChannelTypeId go to
            // both the validator and Update, and the validator also receives "1" and an empty
            // string.
            ResultModel resultModel = new ResultModel("ProductEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            Product model = new Product();
            model.ID = PostHelper.GetLong("id", 0);
            string logTitle = "修改商品信息管理[ID:" + model.ID + "]";
            UI.GetPostValue(model, ProductManager.GetFormValidator(webId, webInfoChannelTypeId, "1", "").formValidatorArray);
            resultModel = ProductManager.Update(model, webId, webInfoChannelTypeId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加商品信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductAdd", true)]
        [Description("添加商品信息管理")]
        public ResultModel ProductAdd(long webId, long webInfoChannelTypeId)
        {
            ResultModel resultModel = new ResultModel("ProductAddAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            Product model = new Product();
            // The add path binds with the same validator arguments as edit, but no id is set
            // before Insert.
            UI.GetPostValue(model, ProductManager.GetFormValidator(webId, webInfoChannelTypeId, "1", "").formValidatorArray);
            // model.title is read after binding, so the log names the posted title.
            string logTitle = "添加商品信息管理[" + model.title + "]";
            resultModel = ProductManager.Insert(model, webId, webInfoChannelTypeId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                // On success content carries the new product's channelId as a query string. For
                // example, channel 9 gives ?lid=9.
                resultModel.content = "?lid=" + model.channelId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除商品信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductDelete", true)]
        [Description("删除商品信息管理")]
        public ResultModel ProductDelete(long webId, long webInfoChannelTypeId)
        {
            ResultModel resultModel = new ResultModel("ProductDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除商品信息管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            // ProductManager.DeleteList takes the site and channel type before the id list, so
            // deletion is scoped like the list action.
            resultModel = ProductManager.DeleteList(webId, webInfoChannelTypeId, id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 重置商品信息排序
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductAdd", true)]
        [Description("重置商品信息排序")]
        public ResultModel ProductResetOrder(long webId, long webInfoChannelTypeId)
        {
            // Uses the ProductAdd permission key rather than an edit key. The posted id list is
            // handed to ResetOrder together with the site and channel type.
            ResultModel resultModel = new ResultModel("ProductResetOrderAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "重置商品信息排序[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            // As with delete, one ResultModel covers the whole id list, and the log records the
            // list as its payload.
            resultModel = ProductManager.ResetOrder(webId, webInfoChannelTypeId, id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }

            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑商品信息排序
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductEdit", true)]
        [Description("编辑商品信息排序")]
        public ResultModel ProductMove(long webId, long webInfoChannelTypeId, [FromBody]GetProductListModel model)
        {
            // Moves product id within the sort order. The move flag defaults to true when it is
            // not posted. The body model is the same type the list action binds.
            ResultModel resultModel = new ResultModel("ProductEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            bool move = PostHelper.GetBool("move", true);
            string logTitle = "修改商品信息排序[ID:" + id + "]";

            // The filter mirrors only ProductList's title, channelId and Status criteria. isTop,
            // the time bounds and the channel-scope restriction are not applied here; webId and
            // the channel type are passed to MoveOrderBy separately.
            Expression<Func<Product, bool>> condition = MyExtensions.True<Product>();
            if (!string.IsNullOrWhiteSpace(model.title)) condition = condition.And(li => li.title.Contains(model.title));
            if (model.channelId > 0) condition = condition.And(li => li.channelId == model.channelId);
            
            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);

            resultModel = ProductManager.MoveOrderBy(id, webId, webInfoChannelTypeId, move, condition);
            if (resultModel.success)
            {
                // The body model, not the id, is the log payload, and content is set to null on
                // success.
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }

            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑商品信息置顶推荐
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductEdit", true)]
        [Description("编辑商品信息置顶推荐")]
        public ResultModel ProductIsTop(long webId, long webInfoChannelTypeId, [FromBody]GetProductListModel model)
        {
            // Passes the posted status field to ProductManager.IsTop for product id. status
            // defaults to false, so a request without it passes false.
            ResultModel resultModel = new ResultModel("ProductEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            string logTitle = "修改商品信息置顶推荐[ID:" + id + "]";
            resultModel = ProductManager.IsTop(id, webId, webInfoChannelTypeId, PostHelper.GetBool("status", false));
            if (resultModel.success)
            {
                // The bound body model is logged, although only id and status are sent to IsTop.
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑商品信息状态
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductEdit", true)]
        [Description("编辑商品信息状态")]
        public ResultModel ProductStatus(long webId, long webInfoChannelTypeId, [FromBody]GetProductListModel model)
        {
            // Same shape as ProductIsTop but calls ProductManager.Status; a missing status field
            // likewise passes false.
            ResultModel resultModel = new ResultModel("ProductEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            string logTitle = "修改商品信息状态[ID:" + id + "]";
            resultModel = ProductManager.Status(id, webId, webInfoChannelTypeId, PostHelper.GetBool("status", false));
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductLogType.ProductList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion 商品信息管理
        #region 商品参数置信息
        /// <summary>
        /// 获取商品参数置列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductConfigList")]
        [Description("获取商品参数置列表")]
        public ResultModel ProductConfigList(long webId, [FromBody]GetProductConfigModel model)
        {
            // Lists product parameter definitions. Unlike ProductList it is not restricted to
            // channels of the site, and its channel-type filter is optional.
            ResultModel resultModel = new ResultModel("ProductConfigList", 0, false);
            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;
            Expression<Func<ProductConfig, bool>> condition = MyExtensions.True<ProductConfig>();
            // WebInfoChannelTypeId is nullable, so null lists every type while 0 filters for type
            // 0. This is why the body model declares it as long? rather than long.
            if(model.WebInfoChannelTypeId!=null) condition = condition.And(li => li.WebInfoChannelTypeId==model.WebInfoChannelTypeId);
            // Title and Name are independent substring filters, and either can be whitespace to
            // skip it.
            if(!string.IsNullOrWhiteSpace(model.Title)) condition = condition.And(li => li.Title.Contains(model.Title));
            if(!string.IsNullOrWhiteSpace(model.Name)) condition = condition.And(li => li.Name.Contains(model.Name));
            // Sorted by WebInfoChannelTypeId and then Pid, both with the flag false, which is the
            // opposite flag to the other lists in this controller.
            IList<ProductConfig> list = ProductConfigManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<ProductConfig, object>>, bool>() { { m => m.WebInfoChannelTypeId, false }, { m => m.Pid, false }, }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ProductConfigManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑商品参数置信息
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductConfigEdit")]
        [Description("编辑商品参数置信息")]
        public ResultModel ProductConfigEdit(long webId)
        {
            // Follows the usual edit flow, with webId passed to both the validator and Update.
            // Parameter log entries carry only the title, with no payload object.
            ResultModel resultModel = new ResultModel("ProductConfigEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ProductConfig model = new ProductConfig();
            model.ID = PostHelper.GetLong("id", 0);
            string logTitle = "修改商品参数置信息[ID:" + model.ID + "]";
            UI.GetPostValue(model, ProductConfigManager.GetFormValidator(webId, "1").formValidatorArray);
            resultModel = ProductConfigManager.Update(model, webId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加商品参数置信息
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductConfigAdd")]
        [Description("添加商品参数置信息")]
        public ResultModel ProductConfigAdd(long webId)
        {
            ResultModel resultModel = new ResultModel("ProductConfigAddAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ProductConfig model = new ProductConfig();
            UI.GetPostValue(model, ProductConfigManager.GetFormValidator(webId, "1").formValidatorArray);
            // The log title uses the bound Name, so it is composed after GetPostValue.
            string logTitle = "添加商品参数置信息[" + model.Name + "]";
            resultModel = ProductConfigManager.Insert(model, webId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                // Unlike the other add actions, a successful parameter add returns the location
                // marker rather than a ?lid= query string.
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除商品参数置信息
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductConfigDelete")]
        [Description("删除商品参数置信息")]
        public ResultModel ProductConfigDelete(long webId)
        {
            ResultModel resultModel = new ResultModel("ProductConfigDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除商品参数置参数信息[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            // ProductConfigManager.DeleteList takes the id list first and webId second, the
            // reverse of ProductManager.DeleteList's argument order.
            resultModel = ProductConfigManager.DeleteList(id, webId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 复制商品参数
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductConfigAdd")]
        [Description("复制商品参数")]
        public ResultModel ProductConfigCopy(long webId)
        {
            // Copies the selected parameter definitions and is gated by the add permission.
            // CopyList receives only the id list, not webId.
            ResultModel resultModel = new ResultModel("ProductConfigCopyAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "复制商品参数[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = ProductConfigManager.CopyList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                // content is cleared on success, so the response carries nothing about the copies.
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductConfigLogType.ProductConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion 商品参数置信息
        #region 商品库存管理
        /// <summary>
        /// 获取商品库存管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductSkuList")]
        [Description("获取商品库存管理列表")]
        public ResultModel ProductSkuList(long webId, [FromBody]GetProductSkuListModel model)
        {

            // Lists SKUs with substring filters on Title and the Sku code, an exact ProductId, a
            // nullable Status and an inclusive stock range.
            ResultModel resultModel = new ResultModel("ProductSkuList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<ProductSku, bool>> condition = MyExtensions.True<ProductSku>();
            if (!string.IsNullOrWhiteSpace(model.Title)) condition = condition.And(li => li.Title.Contains(model.Title));
            if (!string.IsNullOrWhiteSpace(model.Sku)) condition = condition.And(li => li.Sku.Contains(model.Sku));
            // ProductId 0 means all products.
            if (model.ProductId > 0) condition = condition.And(li => li.ProductId == model.ProductId);
            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);
            // Min and Max bound Stock inclusively, and either can be omitted. Min 0 with Max 5
            // keeps SKUs with 0 through 5 in stock.
            if (model.Min != null) condition = condition.And(li => li.Stock >= model.Min);
            if (model.Max != null) condition = condition.And(li => li.Stock <= model.Max);
            // Sorted by LastTime and then ID, both with the flag true.
            IList<ProductSku> list = ProductSkuManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<ProductSku, object>>, bool>() {
                { m=>m.LastTime,true},{ m=>m.ID,true}
            }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ProductSkuManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑商品库存管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductSkuEdit")]
        [Description("编辑商品库存管理")]
        public ResultModel ProductSkuEdit(long webId)
        {
            ResultModel resultModel = new ResultModel("ProductSkuEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ProductSku model = new ProductSku();
            model.ID = PostHelper.GetLong("id", 0);
            string logTitle = "修改商品库存管理[ID:" + model.ID + "]";
            // The second validator argument is true here and false in ProductSkuAdd, so edit and
            // add bind against differently built validators.
            UI.GetPostValue(model, ProductSkuManager.GetFormValidator(webId, true, "1").formValidatorArray);
            resultModel = ProductSkuManager.Update(model, webId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductSkuLogType.ProductSkuList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductSkuLogType.ProductSkuList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加商品库存管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductSkuAdd")]
        [Description("添加商品库存管理")]
        public ResultModel ProductSkuAdd(long webId)
        {
            ResultModel resultModel = new ResultModel("ProductSkuAddAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ProductSku model = new ProductSku();
            // The add path builds its validator with false as the second argument before binding.
            UI.GetPostValue(model, ProductSkuManager.GetFormValidator(webId, false, "1").formValidatorArray);
            string logTitle = "添加商品库存管理[" + model.Title + "]";
            resultModel = ProductSkuManager.Insert(model, webId);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductSkuLogType.ProductSkuList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                // On success content carries the SKU's ProductId as a query string, for example
                // ?lid=17 for product 17.
                resultModel.content = "?lid=" + model.ProductId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductSkuLogType.ProductSkuList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除商品库存管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ProductSkuDelete")]
        [Description("删除商品库存管理")]
        public ResultModel ProductSkuDelete(long webId)
        {
            ResultModel resultModel = new ResultModel("ProductSkuDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除商品库存管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = ProductSkuManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductSkuLogType.ProductSkuList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ProductSkuLogType.ProductSkuList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }

            return resultModel.SetCurrentPostLang();
        }
        #endregion 商品库存管理
        #region 购物车管理
        /// <summary>
        /// 获取购物车管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShopCartList")]
        [Description("获取购物车管理列表")]
        public ResultModel ShopCartList(long webId, [FromBody]GetShopCartListModel model)
        {

            // A read-only view of shopping carts. This controller offers only list and delete for
            // carts, with no add or edit action.
            ResultModel resultModel = new ResultModel("ShopCartList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<ShopCart, bool>> condition = MyExtensions.True<ShopCart>();
            if (!string.IsNullOrWhiteSpace(model.Title)) condition = condition.And(li => li.Title.Contains(model.Title));
            // Title and Sku are substring filters.
            if (!string.IsNullOrWhiteSpace(model.Sku)) condition = condition.And(li => li.Sku.Contains(model.Sku));
            if (model.ProductId > 0) condition = condition.And(li => li.ProductId == model.ProductId);
            // The entity property is UserId with a lowercase d, unlike UserID elsewhere. A value
            // of 0 means all users.
            if (model.UserId > 0) condition = condition.And(li => li.UserId == model.UserId);
            // Sorted by AddTime and then ID, both with the flag true.
            IList<ShopCart> list = ShopCartManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<ShopCart, object>>, bool>() {
                { m=>m.AddTime,true},{ m=>m.ID,true}
            }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ShopCartManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除购物车管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShopCartDelete")]
        [Description("删除购物车管理")]
        public ResultModel ShopCartDelete(long webId)
        {
            // Deletes carts by id with the usual empty-selection guard and logging under the
            // ShopCartList log type.
            ResultModel resultModel = new ResultModel("ShopCartDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除购物车管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = ShopCartManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShopCartLogType.ShopCartList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShopCartLogType.ShopCartList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }

            return resultModel.SetCurrentPostLang();
        }
        #endregion 购物车管理
        #region 商城配置管理
        /// <summary>
        /// 编辑商城配置
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShopConfig")]
        [Description("编辑商城配置")]
        public ResultModel ShopConfig(long webId)
        {
            // Edits the shop configuration. No id is read or set here: the bound entity goes
            // straight to Update, and both log branches carry only the title.
            ResultModel resultModel = new ResultModel("ShopConfigAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            string logTitle = "修改商城配置";
            ShopConfig model = new ShopConfig();
            UI.GetPostValue(model, ShopConfigManager.GetFormValidator("1").formValidatorArray);
            resultModel = ShopConfigManager.Update(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShopConfigLogType.ShopConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                // On success content becomes the location marker.
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShopConfigLogType.ShopConfig, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();

        }
        #endregion 商城配置管理
        #region 收货地址管理
        /// <summary>
        /// 获取收货地址管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserAddressList")]
        [Description("获取收货地址管理列表")]
        public ResultModel UserAddressList(long webId, [FromBody]GetUserAddressListModel model)
        {

            // Lists delivery addresses filtered by owner and an inclusive AddTime range, sorted by
            // LastTime and then ID.
            ResultModel resultModel = new ResultModel("UserAddressList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<UserAddress, bool>> condition = MyExtensions.True<UserAddress>();
            if (model.UserID > 0) condition = condition.And(li => li.UserID == model.UserID);
            if (model.MinTime != null) condition = condition.And(li => li.AddTime >= model.MinTime);
            if (model.MaxTime != null) condition = condition.And(li => li.AddTime <= model.MaxTime);

            IList<UserAddress> list = UserAddressManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<UserAddress, object>>, bool>() {
                { m=>m.LastTime,true},{ m=>m.ID,true}
            }, condition); 
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(UserAddressManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑收货地址管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserAddressEdit")]
        [Description("编辑收货地址管理")]
        public ResultModel UserAddressEdit(long webId)
        {
            ResultModel resultModel = new ResultModel("UserAddressEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            UserAddress model = new UserAddress();
            model.ID = PostHelper.GetLong("id", 0);
            string logTitle = "修改收货地址管理[ID:" + model.ID + "]";
            // CountryID is read before binding because GetFormValidator is built for that country,
            // so which validator applies depends on it. A missing CountryID passes 0.
            model.CountryID = PostHelper.GetInt("CountryID", 0);
            UI.GetPostValue(model, UserAddressManager.GetFormValidator("1", model.CountryID).formValidatorArray);
            resultModel = UserAddressManager.Update(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressLogType.UserAddressList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressLogType.UserAddressList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加收货地址管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserAddressAdd")]
        [Description("添加收货地址管理")]
        public ResultModel UserAddressAdd(long webId)
        {
            ResultModel resultModel = new ResultModel("UserAddressAddAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            UserAddress model = new UserAddress();
            // The add path reads CountryID before binding for the same reason as edit.
            model.CountryID = PostHelper.GetInt("CountryID", 0);
            UI.GetPostValue(model, UserAddressManager.GetFormValidator("1", model.CountryID).formValidatorArray);
            // The log title uses the bound FirstName, so it must come after GetPostValue.
            string logTitle = "添加收货地址管理[" + model.FirstName + "]";
            resultModel = UserAddressManager.Insert(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressLogType.UserAddressList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                // On success content carries the address owner's UserID as a query string.
                resultModel.content = "?lid=" + model.UserID;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressLogType.UserAddressList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除收货地址管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserAddressDelete")]
        [Description("删除收货地址管理")]
        public ResultModel UserAddressDelete(long webId)
        {
            // Deletes addresses by id with the usual empty-selection guard and logging under the
            // UserAddressList log type.
            ResultModel resultModel = new ResultModel("UserAddressDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除收货地址管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = UserAddressManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressLogType.UserAddressList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressLogType.UserAddressList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }

        #endregion 收货地址管理列表
        #region 收货地址记录管理
        /// <summary>
        /// 获取收货地址记录管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserAddressHistoryList")]
        [Description("获取收货地址记录管理列表")]
        public ResultModel UserAddressHistoryList(long webId, [FromBody]GetUserAddressHistoryListModel model)
        {

            // Lists address change history. IsEdit is nullable, and null matches both values.
            ResultModel resultModel = new ResultModel("UserAddressHistoryList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<UserAddressHistory, bool>> condition = MyExtensions.True<UserAddressHistory>();
            // UserID 0 means all users, and the AddTime bounds below are inclusive.
            if (model.UserID > 0) condition = condition.And(li => li.UserID == model.UserID);
            if (model.IsEdit != null) condition = condition.And(li => li.IsEdit == model.IsEdit);
            if (model.MinTime != null) condition = condition.And(li => li.AddTime >= model.MinTime);
            if (model.MaxTime != null) condition = condition.And(li => li.AddTime <= model.MaxTime);

            // Sorted by AddTime and then ID, both with the flag true.
            IList<UserAddressHistory> list = UserAddressHistoryManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<UserAddressHistory, object>>, bool>() {
                { m=>m.AddTime,true},{ m=>m.ID,true}
            }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(UserAddressHistoryManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除收货地址记录管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserAddressHistoryDelete")]
        [Description("删除收货地址记录管理")]
        public ResultModel UserAddressHistoryDelete(long webId)
        {
            // Deletes history rows by id, logged under the UserAddressHistoryList log type.
            ResultModel resultModel = new ResultModel("UserAddressHistoryDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除收货地址记录管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = UserAddressHistoryManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressHistoryLogType.UserAddressHistoryList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserAddressHistoryLogType.UserAddressHistoryList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion 收货地址记录管理
        #region 订单信息管理
        /// <summary>
        /// 获取订单信息管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserOrderList")]
        [Description("获取订单信息管理列表")]
        public ResultModel UserOrderList(long webId, [FromBody]GetUserOrderListModel model)
        {

            // Lists orders. Its user and order ID filters are strings matched as substrings of the
            // numeric IDs, not as exact values.
            ResultModel resultModel = new ResultModel("UserOrderList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<UserOrder, bool>> condition = MyExtensions.True<UserOrder>();
            // Both ID filters compare text: the entity's ID is turned into a string and searched.
            // OrderID "12" therefore matches orders 12, 112 and 1205, not only order 12.
            if (!string.IsNullOrWhiteSpace(model.UserID)) condition = condition.And(li => (li.UserID + "").Contains(model.UserID));
            if (!string.IsNullOrWhiteSpace(model.OrderID)) condition = condition.And(li => (li.ID + "").Contains(model.OrderID));
            // Email is a substring match. Status and HasReturn are nullable, with null meaning no
            // filter, and the AddTime bounds are inclusive.
            if (!string.IsNullOrWhiteSpace(model.Email)) condition = condition.And(li => li.Email.Contains(model.Email));
            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);
            if (model.HasReturn != null) condition = condition.And(li => li.HasReturn == model.HasReturn);
            if (model.MinTime != null) condition = condition.And(li => li.AddTime >= model.MinTime);
            if (model.MaxTime != null) condition = condition.And(li => li.AddTime <= model.MaxTime);

            // Sorted by ID alone, with the flag true.
            IList<UserOrder> list = UserOrderManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<UserOrder, object>>, bool>() {
                { m=>m.ID,true}
            }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(UserOrderManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑订单信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserOrderEdit")]
        [Description("编辑订单信息管理")]
        public ResultModel UserOrderMarks(long webId)
        {
            // Updates only the remarks of order id. The UserOrder object just carries the id and
            // remarks and serves as the log payload. A missing Marks field passes an empty string.
            ResultModel resultModel = new ResultModel("UserOrderMarksAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            UserOrder model = new UserOrder();
            model.ID = PostHelper.GetLong("id", 0);
            model.Marks = PostHelper.Get("Marks", "");
            string logTitle = "修改订单备注信息[ID:" + model.ID + "]";
            // Only ID and Marks go to UpdateMarks. No other order field is read from the request.
            resultModel = UserOrderManager.UpdateMarks(model.ID, model.Marks);
            if (resultModel.success)
            {
                // No content is set on success, so the response keeps whatever UpdateMarks
                // returned.
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        #region 关闭
        /// <summary>
        /// 关闭订单管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserOrderEdit")]
        [Description("关闭订单管理")]
        public ResultModel UserOrderClose(long webId)
        {
            // Closes order id with the posted reason, which is empty when absent. The acting
            // admin's whole UserModel is passed to the manager, not just an ID.
            ResultModel resultModel = new ResultModel("UserOrderCloseAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            UserOrder model = new UserOrder();
            model.ID = PostHelper.GetLong("id", 0);
            model.CloseReason = PostHelper.Get("CloseReason", "");
            string logTitle = "关闭订单信息[ID:" + model.ID + "]";
            resultModel = UserOrderManager.AdminClosed(model.ID, model.CloseReason, principal.UserModel);
            if (resultModel.success)
            {
                // Both branches log the holder object carrying the id and close reason.
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        #endregion
        #region 发货
        /// <summary>
        /// 订单发货管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserOrderEdit")]
        [Description("订单发货管理")]
        public ResultModel UserOrderShip(long webId)
        {
            // Passes order id to Ship with the posted shipping channel and tracking number, both
            // empty strings when absent, together with the acting admin's UserModel.
            ResultModel resultModel = new ResultModel("UserOrderShipAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            UserOrder model = new UserOrder();
            model.ID = PostHelper.GetLong("id", 0);
            model.ShipChannel = PostHelper.Get("ShipChannel", "");
            model.ShipNo = PostHelper.Get("ShipNo", "");
            string logTitle = "订单发货[ID:" + model.ID + "]";
            resultModel = UserOrderManager.Ship(model.ID, model.ShipChannel, model.ShipNo, principal.UserModel);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();

        }
        #endregion

        #region 收货时间延长
        /// <summary>
        /// 订单延长收货时间管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserOrderEdit")]
        [Description("订单延长收货时间管理")]
        public ResultModel UserOrderExtendReceived(long webId)
        {
            // Passes order id and a day count to ExtendReceived, along with the acting admin. day
            // defaults to 0 when not posted. The result name reuses UserOrderShipAPI.
            ResultModel resultModel = new ResultModel("UserOrderShipAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            int day = PostHelper.GetInt("day", 0);
            string logTitle = "订单延长收货时间[ID:" + id + "]";
            resultModel = UserOrderManager.ExtendReceived(id, day, principal.UserModel);
            if (resultModel.success)
            {
                // No entity is involved, so the log payload is an anonymous object of id and day,
                // for example {id = 5001, day = 7}.
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, new { id = id, day = day });
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserOrderLogType.UserOrderList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, new { id=id, day=day });
            }
            return resultModel.SetCurrentPostLang();

        }
        #endregion
        #endregion 订单信息管理
        #region 订单记录管理
        /// <summary>
        /// 获取订单记录信息管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("UserOrderList")]
        [Description("获取订单记录信息管理列表")]
        public ResultModel UserOrderHistoryLogList(long webId, [FromBody]GetUserOrderHistoryLogListModel model)
        {

            // Lists the log entries of one order under the UserOrderList permission key.
            ResultModel resultModel = new ResultModel("UserOrderHistoryLogList", 0, false);


            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<UserOrderHistoryLog, bool>> condition = MyExtensions.True<UserOrderHistoryLog>();
            // The order filter is applied unconditionally. A body without UserOrderID binds 0 and
            // matches only entries whose UserOrderID is 0.
            condition = condition.And(li => li.UserOrderID == model.UserOrderID);

            // Sorted by AddTime and then ID, both with the flag true.
            IList<UserOrderHistoryLog> list = UserOrderHistoryLogManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<UserOrderHistoryLog, object>>, bool>() {
                { m=>m.AddTime,true},{ m=>m.ID,true}
            }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(UserOrderHistoryLogManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        #endregion 订单记录管理
        #region 配送信息管理
        /// <summary>
        /// 获取配送信息管理列表
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipAreaTemplateList")]
        [Description("获取配送信息管理列表")]
        public ResultModel ShipAreaTemplateList(long webId, [FromBody]GetShipAreaTemplateListModel model)
        {
            // Lists delivery-area templates. Their Area string is matched as comma-separated
            // tokens of the form C_ followed by a country ID and P_ followed by a province ID.
            ResultModel resultModel = new ResultModel("ShipAreaTemplateList", 0, false);
            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1) pageIndex = 1;
            if (pageSize < 1 || pageSize > 2000) pageSize = 20;
            long pageCount = 0;

            Expression<Func<ShipAreaTemplate, bool>> condition = MyExtensions.True<ShipAreaTemplate>();
            if (model.CountryID > 0) {
                // A comma is appended to both Area and the searched token so a match ends at a
                // token boundary. For Area C_5,C_51, country 5 searches C_5, and country 51
                // searches C_51,; both match, while country 1 searches C_1, and matches neither.
                condition = condition.And(li => (li.Area + ",").Contains("C_" + model.CountryID + ","));
            }
            if (model.ProvinceID > 0)
            {
                // The province filter works the same way with the P_ prefix, and both filters can
                // apply together.
                condition = condition.And(li => (li.Area + ",").Contains("P_" + model.ProvinceID + ","));
            }
            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);

            // Sorted by sortTime and then ID, both with the flag true.
            IList<ShipAreaTemplate> list = ShipAreaTemplateManager.GetAllList(pageSize, pageIndex, out pageCount, new Dictionary<Expression<Func<ShipAreaTemplate, object>>, bool>() {
                 { m=>m.sortTime,true}, { m=>m.ID,true}
            }, condition);
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ShipAreaTemplateManager.GetGrid(webId), pageIndex, pageCount, list), false);
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑配送信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipAreaTemplateEdit")]
        [Description("编辑配送信息管理")]
        public ResultModel ShipAreaTemplateEdit(long webId)
        {
            // Follows the usual edit flow with no site or channel arguments, logged under the
            // ShipAreaTemplateList log type.
            ResultModel resultModel = new ResultModel("ShipAreaTemplateEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ShipAreaTemplate model = new ShipAreaTemplate();
            model.ID = PostHelper.GetLong("id", 0);
            string logTitle = "修改配送信息管理[ID:" + model.ID + "]";
            UI.GetPostValue(model, ShipAreaTemplateManager.GetFormValidator("1").formValidatorArray);
            resultModel = ShipAreaTemplateManager.Update(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加配送信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipAreaTemplateAdd")]
        [Description("添加配送信息管理")]
        public ResultModel ShipAreaTemplateAdd(long webId)
        {
            ResultModel resultModel = new ResultModel("ShipAreaTemplateAddAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ShipAreaTemplate model = new ShipAreaTemplate();
            UI.GetPostValue(model, ShipAreaTemplateManager.GetFormValidator("1").formValidatorArray);
            // The bound Area string serves as the label in the log title.
            string logTitle = "添加配送信息管理[" + model.Area + "]";
            resultModel = ShipAreaTemplateManager.Insert(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除配送信息管理
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipAreaTemplateDelete")]
        [Description("删除配送信息管理")]
        public ResultModel ShipAreaTemplateDelete(long webId)
        {
            // Deletes templates by id with the usual empty-selection guard.
            ResultModel resultModel = new ResultModel("ShipAreaTemplateDeleteAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "删除配送信息管理[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = ShipAreaTemplateManager.DeleteList(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 重置配送信息排序
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipAreaTemplateAdd")]
        [Description("重置配送信息排序")]
        public ResultModel ShipAreaTemplateResetOrder(long webId)
        {
            // Uses the add permission key. ResetOrder receives only the id list, with no site
            // scope.
            ResultModel resultModel = new ResultModel("ShipAreaTemplateResetOrderAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> id = PostHelper.GetLongList("id", ',');
            if (id == null || id.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息");
                return resultModel.SetCurrentPostLang();
            }
            string logTitle = "重置配送信息排序[ID:" + JsonHelper.ToJsonString(id) + "]资料";
            resultModel = ShipAreaTemplateManager.ResetOrder(id);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, id);
                resultModel.content = "";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, id);
            }
            return resultModel.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑配送信息排序
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipAreaTemplateEdit")]
        [Description("编辑配送信息排序")]
        public ResultModel ShipAreaTemplateMove(long webId, [FromBody]GetShipAreaTemplateListModel model)
        {
            // Moves template id within the sort order. The move direction defaults to true when it
            // is not posted.
            ResultModel resultModel = new ResultModel("ShipAreaTemplateEditAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            bool move = PostHelper.GetBool("move", true);
            string logTitle = "修改配送信息排序[ID:" + id + "]";
            // The move filter is built exactly like the list filter, with the same country token,
            // province token and Status criteria, and is handed to MoveOrderBy.
            Expression<Func<ShipAreaTemplate, bool>> condition = MyExtensions.True<ShipAreaTemplate>();
            if (model.CountryID > 0)
            {
                condition = condition.And(li => (li.Area + ",").Contains("C_" + model.CountryID + ","));
            }
            if (model.ProvinceID > 0)
            {
                condition = condition.And(li => (li.Area + ",").Contains("P_" + model.ProvinceID + ","));
            }
            if (model.Status != null) condition = condition.And(li => li.Status == model.Status);

            resultModel = ShipAreaTemplateManager.MoveOrderBy(id, move, condition);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle, model);
                resultModel.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipAreaTemplateLogType.ShipAreaTemplateList, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage, model);
            }

            return resultModel.SetCurrentPostLang();
        }
        #endregion 配送信息管理
        #region 运费模板配置
        /// <summary>
        /// 编辑运费模板配置
        /// </summary>
        [System.Web.Http.HttpPost]
        [Lanravia.Models.ApiAdminValidate("ShipTemplate")]
        [Description("编辑运费模板配置")]
        public ResultModel ShipTemplate(long webId)
        {
            // Edits the freight template with the same single-record flow as ShopConfig: no id,
            // bind, Update, and both logs without a payload.
            ResultModel resultModel = new ResultModel("ShipTemplateAPI", 0, false);
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            string logTitle = "修改运费模板配置";
            ShipTemplate model = new ShipTemplate();
            UI.GetPostValue(model, ShipTemplateManager.GetFormValidator("1").formValidatorArray);
            resultModel = ShipTemplateManager.Update(model);
            if (resultModel.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipTemplateLogType.ShipTemplate, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, "成功" + logTitle);
                // On success content becomes the location marker.
                resultModel.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ShipTemplateLogType.ShipTemplate, principal.UserModel.ID, principal.UserModel.UserName, principal.UserModel.Name, logTitle + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();

        }
        #endregion 运费模板配置

        /// <summary>
        /// Body for AfterSalesList. UserID 0 means any user, and a null Status or time bound means
        /// no filter.
        /// </summary>
        public class GetAfterSalesListModel
        {
            public long UserID { get; set; }
            public Lanravia.Enum.AfterSalesStatus? Status { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
        }
        /// <summary>
        /// Body for AfterSalesHistoryLast. id is the ticket, and lastId is the cursor, with 0
        /// meaning no upper ID bound.
        /// </summary>
        public class GetAfterSalesHistoryLastModel
        {
            public long id { get; set; }
            public long lastId { get; set; }
        }
        /// <summary>
        /// Shared by ProductList, ProductMove, ProductIsTop and ProductStatus. ProductMove reads
        /// only title, channelId and Status; ProductList also reads isTop and the time bounds.
        /// </summary>
        public class GetProductListModel
        {
            public string title { get; set; }
            public long channelId { get; set; }
            public bool? Status { get; set; }
            public bool? isTop { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
            public bool? excel { get; set; }
        }
        /// <summary>
        /// Body for ProductConfigList. The nullable WebInfoChannelTypeId tells no filter apart from
        /// type 0.
        /// </summary>
        public class GetProductConfigModel
        {
            public long? WebInfoChannelTypeId { get; set; }
            public string Title { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Body for ProductSkuList. Min and Max are the inclusive stock bounds, and ProductId 0
        /// means any product.
        /// </summary>
        public class GetProductSkuListModel
        {
            public string Title { get; set; }
            public string Sku { get; set; }
            public long ProductId { get; set; }
            public bool? Status { get; set; }
            public long? Min { get; set; }
            public long? Max { get; set; }
            public bool? excel { get; set; }
        }
        /// <summary>
        /// Body for ShopCartList. ProductId or UserId of 0 means no filter on that field.
        /// </summary>
        public class GetShopCartListModel
        {
            public string Title { get; set; }
            public string Sku { get; set; }
            public long ProductId { get; set; }
            public long UserId { get; set; }
        }
        /// <summary>
        /// Body for UserAddressList. UserID 0 means any user.
        /// </summary>
        public class GetUserAddressListModel
        {
            public long UserID { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
        }
        /// <summary>
        /// Body for UserAddressHistoryList. A null IsEdit matches both values.
        /// </summary>
        public class GetUserAddressHistoryListModel
        {
            public long UserID { get; set; }
            public bool? IsEdit { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
        }
        /// <summary>
        /// UserID and OrderID are strings because UserOrderList matches them as substrings of the
        /// numeric IDs.
        /// </summary>
        public class GetUserOrderListModel
        {
            public string UserID { get; set; }
            public string OrderID { get; set; }
            public string Email { get; set; }
            public Lanravia.Enum.UserOrderStatus? Status { get; set; }
            public bool? HasReturn { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
        }
        /// <summary>
        /// Body for UserOrderHistoryLogList. Its single field is always applied as a filter.
        /// </summary>
        public class GetUserOrderHistoryLogListModel
        {
            public long UserOrderID { get; set; }
        }
        /// <summary>
        /// Shared by ShipAreaTemplateList and ShipAreaTemplateMove. A CountryID or ProvinceID of 0
        /// skips that area filter.
        /// </summary>
        public class GetShipAreaTemplateListModel
        {
            public long CountryID { get; set; }
            public long ProvinceID { get; set; }
            public bool? Status { get; set; }
        }
    }
}
