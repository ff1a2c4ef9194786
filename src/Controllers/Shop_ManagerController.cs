/*
 * Serves the GET pages of the shop back office for one site: after-sales tickets, products,
 * product parameters, SKUs, carts, shop settings, addresses, address history, orders, shipping
 * areas and shipping templates. Every action first resolves the site from webId through
 * WebInfoManager and returns a 404 result when Check404 rejects it. It then fills a page model and
 * renders one of the shared views under ~/Views/Manager. List actions turn a manager's grid into
 * markup plus the scripts it needs. Edit and add actions build a form validator, set its post
 * target on Shop_ApiManager, and render it against a loaded or new entity. Scripts are gathered in
 * a StringBuilder, iframe script first, then script paths, then page bindings or a not-found
 * alert, and the view receives them as ScriptCss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using Lanravia.BLL;
using Lanravia.DTO;
using Lanravia.Enum;
using Lanravia.Models;

namespace Lanravia.Controllers
{
    /// <summary>
    /// Holds only GET actions. Values other than webId are read from the query through
    /// GetHelper.GetLong with 0 as the fallback, so a missing id or lid reaches the managers as 0
    /// rather than raising an error here.
    /// </summary>
    public class Shop_ManagerController : ManagerDefaultController
    {
        #region 售后工单管理

        /// <summary>
        /// Renders the after-sales ticket grid for the site. It uses the same list-page pattern as
        /// the other list actions in this controller: grid markup becomes the page content, and the
        /// grid's own script needs are added to the base script list.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("AfterSalesList", true, false)]
        [Description("售后工单管理列表")]
        public ActionResult AfterSalesList(long webId)
        {
            // The site is looked up from cache by id. When Check404 refuses it, the action stops
            // before building any model, so nothing below ever runs against a missing or rejected
            // site.
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "售后工单管理列表");

            // ToHtml returns a pair. Value is the grid markup and Key is the set of scripts the
            // grid needs. Both halves are used below, so neither may be dropped when the grid
            // changes.
            KeyValuePair<MyDictionary<string, ScriptType>, string> list = AfterSalesManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            // The iframe script goes in before any script paths. Every action here keeps this
            // order, so new scripts should be appended after it.
            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            // AddRangeOrCover combines the base required scripts with the grid's Key before
            // GetScriptPath turns the combined set into script tags for the page.
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            // List pages from all sections share one List view. Only the title, the grid markup
            // and the scripts differ between them.
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Builds the after-sales detail page as a conversation. The ticket's own description and
        /// images become up to two leading entries in Data. One page of stored history records
        /// becomes List, each with a display name and an avatar chosen by sender.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("AfterSalesView", true, false)]
        [Description("查看售后工单管理")]
        public ActionResult AfterSalesView(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            // The model starts with empty Data and List, so the view can render even when the
            // ticket lookup below fails.
            AfterSalesModel vmodel = new AfterSalesModel(webInfo, "查看售后工单管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();
            scriptCss.Append(ScriptHelper.GetInIframeScript(vmodel.GetSysUrl()));

            // The ticket id comes from the id query value, defaulting to 0. The same id later
            // filters the history query, so the history shown always belongs to the ticket shown.
            var id = Lanravia.GetHelper.GetLong("id", 0);

            var model = AfterSalesManager.GetModelbyId(id);
            if (model != null)
            {
                // The delete permission comes from the signed-in admin's menu rights for
                // AfterSalesDelete. Only the success flag is kept, so the view decides from a
                // plain bool whether to offer deletion.
                var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
                vmodel.DeletePermissions = identity.UserModel.CheckMenus("AfterSalesDelete").success;

                vmodel.AfterSales = model;
                // The member record may be missing. Every later name and avatar choice checks User
                // for null and falls back to an empty name and /scripts/images/avatar.png.
                vmodel.User = MemberUsersManager.GetModelbyId(model.UserID);
                // A ticket need not have an order. When UserOrderID is 0 or less, no lookup runs
                // and UserOrder stays null, so the view must handle an absent order.
                if (model.UserOrderID > 0)
                {
                    vmodel.UserOrder = UserOrderManager.GetModelbyId(model.UserOrderID);
                }

                // Data gets a fresh list holding only entries built from the ticket record itself.
                // They carry ID 0 because no history row stands behind them.
                vmodel.Data = new List<DTO.AfterSalesHistory>();
                // The description entry is added only when Content has visible text.
                // Whitespace-only content is skipped, so Data ends up with zero, one or two
                // entries.
                if (!string.IsNullOrWhiteSpace(vmodel.AfterSales.Content))
                {
                    vmodel.Data.Add(new DTO.AfterSalesHistory()
                    {
                        ID = 0,
                        AfterSalesType = (int)AfterSalesType.问题描述,
                        IsRead = true,
                        SendFrom = (int)SendFrom.用户,
                        UserAdminID = vmodel.AfterSales.UserID,
                        Content = vmodel.AfterSales.Content,
                        AddTime = vmodel.AfterSales.AddTime.FormatTimeWithTimeZone(),
                        AddIp = vmodel.AfterSales.AddIp,
                        Name = vmodel.User == null ? "" : vmodel.User.Email,
                        Avatar = vmodel.User == null ? "/scripts/images/avatar.png" : vmodel.User.GetAvatar()
                    });
                }

                // Images become a separate entry with its own AfterSalesType. It carries the raw
                // Images string as Content, and the view is left to display it.
                if (!string.IsNullOrWhiteSpace(vmodel.AfterSales.Images))
                {
                    vmodel.Data.Add(new DTO.AfterSalesHistory()
                    {
                        ID = 0,
                        AfterSalesType = (int)AfterSalesType.凭证信息,
                        IsRead = true,
                        SendFrom = (int)SendFrom.用户,
                        UserAdminID = vmodel.AfterSales.UserID,
                        Content = vmodel.AfterSales.Images,
                        AddTime = vmodel.AfterSales.AddTime.FormatTimeWithTimeZone(),
                        AddIp = vmodel.AfterSales.AddIp,
                        Name = vmodel.User == null ? "" : vmodel.User.Email,
                        Avatar = vmodel.User == null ? "/scripts/images/avatar.png" : vmodel.User.GetAvatar()
                    });
                }

                // _totalcount receives the total that GetAllList reports for the filter, not just
                // the size of the fetched page. It drives HasMore below.
                long _totalcount = 0;
                // Requests one page with size 20 and page number 1, ordered by ID with the true
                // flag, filtered to this ticket's AfterSalesID. A null result leaves List empty
                // while HasMore is still computed from _totalcount.
                var historyList = AfterSalesHistoryManager.GetAllList(20, 1, out _totalcount, m => m.ID, true, m => m.AfterSalesID == id);
                if (historyList != null)
                {
                    // Admin records are cached by ID for this request only. Several replies from
                    // the same admin then cost one lookup instead of one per row.
                    var adminDictionary = new Dictionary<long, PermissionsAdmin>();
                    // Reverse turns the query order around before rows are added. For example,
                    // rows returned as IDs 9, 8, 7 are added to List as 7, 8, 9.
                    foreach (var item in historyList.Reverse())
                    {
                        // The DTO constructor copies the stored row. Only Name, Avatar and
                        // ErrorTips are decided here, according to who sent the message.
                        DTO.AfterSalesHistory historyItem = new DTO.AfterSalesHistory(item);
                        // Messages marked as coming from a user are checked against the ticket
                        // owner. A different UserAdminID sets a warning tip and shows the raw user
                        // ID in place of the owner's email.
                        if (item.SendFrom == SendFrom.用户)
                        {
                            if (item.UserAdminID != vmodel.AfterSales.UserID)
                            {
                                historyItem.ErrorTips = "当前信息提交人与工单提交人不一致";
                                historyItem.Name = "本信息用户ID:" + item.UserAdminID;
                            }
                            else
                            {
                                historyItem.Name = vmodel.User == null ? "" : vmodel.User.Email;
                            }

                            // The avatar always comes from the ticket owner's record, because that
                            // is the only member loaded. This holds even for a row flagged as sent
                            // by a different user.
                            historyItem.Avatar = vmodel.User == null ? "/scripts/images/avatar.png" : vmodel.User.GetAvatar();
                        }
                        else if (item.SendFrom == SendFrom.管理员)
                        {
                            // GetValueOrDefault yields null both for an ID not seen yet and for an
                            // ID whose earlier lookup found nothing. In either case
                            // PermissionsAdminManager is queried and the result is stored under
                            // that ID.
                            if (adminDictionary.GetValueOrDefault(item.UserAdminID) == null)
                            {
                                adminDictionary[item.UserAdminID] =
                                    Lanravia.BLL.PermissionsAdminManager.GetModelbyId(item.UserAdminID);
                            }

                            var admin = adminDictionary.GetValueOrDefault(item.UserAdminID);

                            // An admin that cannot be found still produces a row, with an empty
                            // name and the default avatar image.
                            historyItem.Name = admin == null ? "" : admin.Name;
                            historyItem.Avatar = admin == null ? "/scripts/images/avatar.png" : admin.ProfilePhoto;
                        }
                        else
                        {
                            // Any sender that is neither user nor admin gets a fixed system label.
                            // Avatar is not set here, so it keeps whatever the DTO constructor
                            // gave it.
                            historyItem.Name = "系统";
                        }

                        vmodel.List.Add(historyItem);
                    }
                }

                // HasMore tells the view that rows exist beyond the 20 requested. For example, a
                // total of 25 gives true, while a total of exactly 20 gives false.
                vmodel.HasMore = _totalcount > 20;

                // Only the base script list is added here, because this page builds no grid or
                // form whose scripts would need combining.
                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList()));
            }
            else
            {
                // When the ticket is missing, an alert wrapped as a jQuery script is appended
                // after the iframe script. The detail view is still returned, with its empty
                // model.
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            vmodel.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/AfterSalesDetail.cshtml", vmodel);
        }

        /// <summary>
        /// View model for AfterSalesDetail.cshtml. Data holds entries derived from the ticket
        /// itself and List holds entries from stored history. The remaining members carry the
        /// ticket, the member, the optional order, the paging flag and the delete permission.
        /// </summary>
        public class AfterSalesModel : PublicModel
        {
            public bool DeletePermissions { get; set; }

            public Models.AfterSales AfterSales { get; set; }

            public MemberUsers User { get; set; }

            public UserOrder UserOrder { get; set; }

            public bool HasMore { get; set; }

            /// <summary>
            /// Both lists are initialized empty so the view can iterate them even when nothing was
            /// added.
            /// </summary>
            public List<DTO.AfterSalesHistory> Data { get; set; } = new List<DTO.AfterSalesHistory>();

            public List<DTO.AfterSalesHistory> List { get; set; } = new List<DTO.AfterSalesHistory>();

            /// <summary>
            /// Both constructors only pass their arguments to PublicModel. The controller uses the
            /// overload that takes a title.
            /// </summary>
            public AfterSalesModel(WebInfo w) : base(w)
            {
            }

            public AfterSalesModel(WebInfo w, string title, string key = "", string des = "") : base(w, title, key, des)
            {
            }
        }

        #endregion

        #region 商品信息管理

        /// <summary>
        /// Renders the product grid. webInfoChannelTypeId defaults to 0 when the request omits it
        /// and is passed to GetGrid together with webId.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductList", true, true)]
        [Description("商品信息管理列表")]
        public ActionResult ProductList(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "商品信息管理列表");

            // Unlike most grids here, the product grid builder also receives the channel type.
            KeyValuePair<MyDictionary<string, ScriptType>, string> list = ProductManager.GetGrid(webId, webInfoChannelTypeId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Loads a product for editing only when its channel belongs to the requested site. A
        /// product whose channel has another WebInfoId takes the same not-found branch as a missing
        /// product. Existing SKUs are packed into SpecData as JSON before the form is rendered.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductEdit", true, true)]
        [Description("编辑商品信息管理")]
        public ActionResult ProductEdit(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "编辑商品信息管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = ProductManager.GetModelbyId(id);
            // The && short-circuits, so item.Channel is read only when the product exists. The
            // WebInfoId comparison then decides between the edit branch and the not-found branch.
            if (item != null && item.Channel.WebInfoId == webId)
            {
                // Fetches the product's SKUs by ProductId. A null result leaves SpecData exactly
                // as loaded from storage.
                var skuItems = ProductSkuManager.GetAllList(0, m => m.ProductId == item.ID);
                if (skuItems != null)
                {
                    var list = new List<SkuTableVueModel>();
                    // Each SKU becomes one table row whose Keys dictionary has the single key
                    // Color, holding skuItem.Value. For example, a SKU with Value Red and Stock 5
                    // becomes Keys {Color: Red} with Stock 5, plus its price, market price,
                    // weight, image and status.
                    foreach (var skuItem in skuItems)
                    {
                        list.Add(new SkuTableVueModel
                        {
                            Keys = new Dictionary<string, string>() { { "Color", skuItem.Value } },
                            Sku = skuItem.Sku,
                            Stock = skuItem.Stock,
                            Status = skuItem.Status,
                            Image = skuItem.Image,
                            Price = skuItem.Price,
                            MarketPrice = skuItem.MarketPrice,
                            Weight = skuItem.Weight
                        });
                    }

                    // SpecData is overwritten with the JSON of these rows before ToSetHtml runs.
                    // The form therefore shows the current SKU table rather than any stored
                    // SpecData. With no SKUs, it receives the JSON of an empty list.
                    item.SpecData = list == null ? null : list.ToJsonString();
                }

                // The post action path carries the channel type. For example, type 3 sets
                // ProductEdit/3 on Shop_ApiManager, so the submission refers to the same type the
                // page was built with.
                var formItem = ProductManager.GetFormValidator(webId, webInfoChannelTypeId, "1")
                    .SetPostFormValidator("Shop_ApiManager", "ProductEdit/" + webInfoChannelTypeId, "", "", "", false, "", "", true, true);

                // ToSetHtml fills the form fields from the product's current values. It returns
                // the markup in Value and the scripts the fields need in Key.
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
            }
            else
            {
                // When the product is not found or belongs to another site, a blank Product still
                // renders the same form. An alert reporting the missing record is then appended.
                item = new Product();

                var formItem = ProductManager.GetFormValidator(webId, webInfoChannelTypeId, "1")
                    .SetPostFormValidator("Shop_ApiManager", "ProductEdit/" + webInfoChannelTypeId, "", "", "", false, "", "", true, true);

                KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }


        /// <param name="webInfoChannelTypeId">类型的ID</param>
        [HttpGet]
        [PageAdminValidate("ProductAdd", true, true)]
        [Description("添加商品信息管理")]
        public ActionResult ProductAdd(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "添加商品信息管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            // lid is read from the query and stored as the new product's channelId. When lid is
            // absent, 0 is stored.
            var classifyId = Lanravia.GetHelper.GetLong("lid", 0);

            var item = new Product();
            item.channelId = classifyId;

            // The add form posts to ProductAdd/{type}, while the edit form posts to
            // ProductEdit/{type}. Both use the same GetFormValidator call with group 1.
            var formItem = ProductManager.GetFormValidator(webId, webInfoChannelTypeId, "1")
                .SetPostFormValidator("Shop_ApiManager", "ProductAdd/" + webInfoChannelTypeId, "", "", "", false, "", "", true, true);
            KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);

            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region 参数属性设置

        /// <summary>
        /// Renders the product parameter grid. Only webId is passed, so no channel type narrows it.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductConfigList", true, false)]
        [Description("商品参数设置列表")]
        public ActionResult ProductConfigList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "商品参数设置列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = ProductConfigManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Edits a product parameter record found by the id query value alone. When none is found,
        /// a blank ProductConfig renders the same form followed by the not-found alert.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductConfigEdit", true, false)]
        [Description("商品参数设置配置")]
        public ActionResult ProductConfigEdit(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "商品参数设置配置");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = ProductConfigManager.GetModelbyId(id);
            if (item != null)
            {
                // The post target is ProductConfigEdit with no type suffix, because this validator
                // takes no channel type.
                var formItem = ProductConfigManager.GetFormValidator(webId, "1")
                    .SetPostFormValidator("Shop_ApiManager", "ProductConfigEdit", "", "", "", false, "", "", true, true);

                KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
            }
            else
            {
                item = new ProductConfig();

                var formItem = ProductConfigManager.GetFormValidator(webId, "1")
                    .SetPostFormValidator("Shop_ApiManager", "ProductConfigEdit", "", "", "", false, "", "", true, true);

                KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);
                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// Renders a blank product parameter form whose submission is set to ProductConfigAdd. No
        /// query values are read.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductConfigAdd", true, false)]
        [Description("添加商品参数设置")]
        public ActionResult ProductConfigAdd(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "添加商品参数设置");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));


            var item = new ProductConfig();

            var formItem = ProductConfigManager.GetFormValidator(webId, "1")
                .SetPostFormValidator("Shop_ApiManager", "ProductConfigAdd", "", "", "", false, "", "", true, true);
            KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);

            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region ProductSku管理

        /// <summary>
        /// Renders the SKU grid for the site using the common list-page pattern.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductSkuList", true, false)]
        [Description("商品库存管理列表")]
        public ActionResult ProductSkuList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "商品库存管理列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = ProductSkuManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Edits one SKU found by the id query value. This page passes true to GetFormValidator and
        /// ProductSkuAdd passes false, so the two pages may get different field sets from the same
        /// manager.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductSkuEdit", true, false)]
        [Description("编辑商品库存管理")]
        public ActionResult ProductSkuEdit(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "编辑商品库存管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = ProductSkuManager.GetModelbyId(id);
            if (item != null)
            {
                var formItem = ProductSkuManager.GetFormValidator(webId, true, "1")
                    .SetPostFormValidator("Shop_ApiManager", "ProductSkuEdit", "", "", "", false, "", "", true, true);

                KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
            }
            else
            {
                // When the SKU is missing, a blank ProductSku fills the form and the not-found
                // alert follows the form scripts.
                item = new ProductSku();

                var formItem = ProductSkuManager.GetFormValidator(webId, true, "1")
                    .SetPostFormValidator("Shop_ApiManager", "ProductSkuEdit", "", "", "", false, "", "", true, true);

                KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// Prepares a new SKU for the product given by lid. The form's declared default values are
        /// applied before rendering.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ProductSkuAdd", true, false)]
        [Description("添加商品库存管理")]
        public ActionResult ProductSkuAdd(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "添加商品库存管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var productId = Lanravia.GetHelper.GetLong("lid", 0);

            var item = new ProductSku();
            // ProductId is set before the defaults loop. A form field named ProductId with a
            // non-blank default would therefore replace the lid value.
            item.ProductId = productId;

            var formItem = ProductSkuManager.GetFormValidator(webId, false, "1")
                .SetPostFormValidator("Shop_ApiManager", "ProductSkuAdd", "", "", "", false, "", "", true, true);

            // Copies each field's declared default onto the new SKU by field name through Set, so
            // the form opens showing those defaults. A null formValidatorArray skips the step
            // entirely.
            if (formItem.formValidatorArray != null)
            {
                foreach (var formValidatorItem in formItem.formValidatorArray)
                {
                    // Blank or whitespace defaults are ignored, so such a field keeps the value
                    // the ProductSku constructor gave it.
                    if (!string.IsNullOrWhiteSpace(formValidatorItem.defaultvalue))
                    {
                        try
                        {
                            // Any exception from Set for one field is swallowed. That field keeps
                            // its previous value and the remaining defaults are still applied.
                            item.Set(formValidatorItem.name, formValidatorItem.defaultvalue);
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }
            }

            KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);

            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region ShopCart管理

        /// <summary>
        /// Renders the shopping cart grid for the site. This controller offers only the list page
        /// for carts.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ShopCartList", true, false)]
        [Description("购物车管理列表")]
        public ActionResult ShopCartList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "购物车管理列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = ShopCartManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        #endregion

        #region 商城配置

        /// <summary>
        /// The shop settings live in a single record. GetModelbyAsc supplies the first one, and
        /// when none exists a blank ShopConfig is rendered with no alert, unlike the edit pages.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ShopConfig", true, false)]
        [Description("商城配置")]
        public ActionResult ShopConfig(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "商城配置");

            var item = ShopConfigManager.GetModelbyAsc();
            if (item == null)
            {
                item = new ShopConfig();
            }

            // The form is built before the script buffer here. Its scripts are still appended
            // after the iframe script, so the usual order holds.
            KeyValuePair<MyDictionary<string, ScriptType>, string> form = ShopConfigManager.GetFormValidator("1")
                .SetPostFormValidator("shop_apimanager", "ShopConfig", "", "", "", false, "", "", true, true).ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);
            
            
            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));


            model.ScriptCss = new HtmlString(scriptCss.ToString());


            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region UserAddress管理

        /// <summary>
        /// Renders the delivery address grid using the common list-page pattern.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserAddressList", true, false)]
        [Description("收货地址管理列表")]
        public ActionResult UserAddressList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "收货地址管理列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = UserAddressManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Edits one address found by the id query value. GetFormValidator receives the record's
        /// CountryID, so the form is built for the saved country.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserAddressEdit", true, false)]
        [Description("编辑收货地址管理")]
        public ActionResult UserAddressEdit(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "编辑收货地址管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = UserAddressManager.GetModelbyId(id);
            if (item != null)
            {
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = UserAddressManager.GetFormValidator("1", item.CountryID)
                    .SetPostFormValidator("Shop_ApiManager", "UserAddressEdit", "", "", "", false, "", "", true, true).ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
            }
            else
            {
                item = new UserAddress();

                // The blank fallback passes the default CountryID of a new UserAddress.
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = UserAddressManager.GetFormValidator("1", item.CountryID)
                    .SetPostFormValidator("Shop_ApiManager", "UserAddressEdit", "", "", "", false, "", "", true, true).ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            // Binds a change handler to #CountryID. It reloads #ProvinceID from
            // /api/web/getprovinceselect, sending the newly selected country and the currently
            // selected province, then calls renderForm. The handler is appended on both branches,
            // after the form scripts.
            scriptCss.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#CountryID", "change",
                @"bindselect(""#ProvinceID"",""/api/web/getprovinceselect"",{""countryId"":$(this).find(""option:selected"").val(),""provinceId"":$(""#ProvinceID"").find(""option:selected"").val()},function(){renderForm();});")));

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        [HttpGet]
        [PageAdminValidate("UserAddressAdd", true, false)]
        [Description("添加收货地址管理")]
        public ActionResult UserAddressAdd(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "添加收货地址管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var userId = Lanravia.GetHelper.GetLong("lid", 0);

            var item = new UserAddress();
            item.UserID = userId;

            // The new address's CountryID still holds its default when the validator is built.
            // Province choices then come from that default until the country select changes and
            // the binding below reloads them.
            var formItem = UserAddressManager.GetFormValidator("1", item.CountryID)
                .SetPostFormValidator("Shop_ApiManager", "UserAddressAdd", "", "", "", false, "", "", true, true);

            // Each non-blank declared default is set on the address by field name, and exceptions
            // from Set are ignored. Defaults run after UserID, so a UserID default would replace
            // lid.
            if (formItem.formValidatorArray != null)
            {
                foreach (var formValidatorItem in formItem.formValidatorArray)
                {
                    if (!string.IsNullOrWhiteSpace(formValidatorItem.defaultvalue))
                    {
                        try
                        {
                            item.Set(formValidatorItem.name, formValidatorItem.defaultvalue);
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }
            }

            KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);

            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));

            // Uses the same country-to-province binding as the edit page, so both address forms
            // behave alike when the country changes.
            scriptCss.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#CountryID", "change",
                @"bindselect(""#ProvinceID"",""/api/web/getprovinceselect"",{""countryId"":$(this).find(""option:selected"").val(),""provinceId"":$(""#ProvinceID"").find(""option:selected"").val()},function(){renderForm();});")));

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// Shows one address for viewing. A found record uses GetViewFormValidator with ToViewHtml,
        /// no post target is set, and only the base script list is added because no form-specific
        /// scripts are combined.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserAddressView", true, false)]
        [Description("查看收货地址管理")]
        public ActionResult UserAddressView(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "查看收货地址管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = UserAddressManager.GetModelbyId(id);
            if (item != null)
            {
                KeyValuePair<MyDictionary<string, ScriptType>, string> form =
                    UserAddressManager.GetViewFormValidator("1", item.CountryID).ToViewHtml(item);

                model.FormItemList = new HtmlString(form.Value);
                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList()));
            }
            else
            {
                item = new UserAddress();

                // The fallback renders a blank address through GetFormValidator with ToViewHtml,
                // then appends the not-found alert.
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = UserAddressManager.GetFormValidator("1", item.CountryID).ToViewHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList()));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region UserAddressHistory管理

        /// <summary>
        /// Renders the address history grid using the common list-page pattern.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserAddressHistoryList", true, false)]
        [Description("收货地址记录管理列表")]
        public ActionResult UserAddressHistoryList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "收货地址记录管理列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = UserAddressHistoryManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Shows one address history record found by the id query value, rendered with ToViewHtml
        /// from the validator built for its CountryID.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserAddressHistoryView", true, false)]
        [Description("查看收货地址记录管理")]
        public ActionResult UserAddressHistoryView(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "查看收货地址记录管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = UserAddressHistoryManager.GetModelbyId(id);
            if (item != null)
            {
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = UserAddressHistoryManager.GetFormValidator("1", item.CountryID).ToViewHtml(item);

                model.FormItemList = new HtmlString(form.Value);
                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList()));
            }
            else
            {
                item = new UserAddressHistory();

                // The fallback renders a blank history record with ToSetHtml, with no post target
                // set, before the alert.
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = UserAddressHistoryManager.GetFormValidator("1", item.CountryID).ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList()));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region UserOrder管理

        /// <summary>
        /// Renders the order grid using the common list-page pattern.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserOrderList", true, false)]
        [Description("订单信息管理列表")]
        public ActionResult UserOrderList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "订单信息管理列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = UserOrderManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Renders OrderDetail.cshtml with an order and its line items rather than a generated
        /// form. The base scripts are appended before the lookup because they do not depend on any
        /// form.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserOrderEdit", true, false)]
        [Description("编辑订单信息管理")]
        public ActionResult UserOrderEdit(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            OrderModel model = new OrderModel(webInfo, "编辑订单信息管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = UserOrderManager.GetModelbyId(id);
            if (item != null)
            {
                model.UserOrder = item;

                // Line items are fetched where UserOrderID equals the requested id. When the order
                // is missing, UserOrder and UserOrderItemList both stay null and only the alert is
                // added.
                model.UserOrderItemList = UserOrderItemManager.GetAllList(0, m => m.UserOrderID == id);
            }
            else
            {
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/OrderDetail.cshtml", model);
        }

        /// <summary>
        /// View model for OrderDetail.cshtml, carrying the order and its line items. Neither member
        /// is initialized, so both are null until the controller sets them.
        /// </summary>
        public class OrderModel : PublicModel
        {
            public UserOrder UserOrder { get; set; }

            public IList<UserOrderItem> UserOrderItemList { get; set; }

            public OrderModel(WebInfo w) : base(w)
            {
            }

            public OrderModel(WebInfo w, string title, string key = "", string des = "") : base(w, title, key, des)
            {
            }
        }

        #endregion

        #region  ShipAreaTemplate管理

        /// <summary>
        /// Renders the shipping area grid. It also binds the grid's curtomerGrid_CountryID select
        /// so that a country change reloads curtomerGrid_ProvinceID through the same province API
        /// the address forms use.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ShipAreaTemplateList", true, false)]
        [Description("配送信息管理列表")]
        public ActionResult ShipAreaTemplateList(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            ListModel model = new ListModel(webInfo, "配送信息管理列表");

            KeyValuePair<MyDictionary<string, ScriptType>, string> list = ShipAreaTemplateManager.GetGrid(webId).ToHtml();

            model.Content = new HtmlString(list.Value);

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(list.Key)));
            // This binding is appended after the grid scripts because it targets selects that the
            // grid markup contains.
            scriptCss.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#curtomerGrid_CountryID", "change",
                @"bindselect(""#curtomerGrid_ProvinceID"",""/api/web/getprovinceselect"",{""countryId"":$(this).find(""option:selected"").val(),""provinceId"":$(""#curtomerGrid_ProvinceID"").find(""option:selected"").val()},function(){renderForm();});")));

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// Edits one shipping area record found by the id query value. When none is found, a blank
        /// ShipAreaTemplate renders the same form followed by the not-found alert.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ShipAreaTemplateEdit", true, false)]
        [Description("编辑配送信息管理")]
        public ActionResult ShipAreaTemplateEdit(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "编辑配送信息管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var id = Lanravia.GetHelper.GetLong("id", 0);

            var item = ShipAreaTemplateManager.GetModelbyId(id);
            if (item != null)
            {
                KeyValuePair<MyDictionary<string, ScriptType>, string> form = ShipAreaTemplateManager.GetFormValidator("1")
                    .SetPostFormValidator("Shop_ApiManager", "ShipAreaTemplateEdit", "", "", "", false, "", "", true, true).ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
            }
            else
            {
                item = new ShipAreaTemplate();

                KeyValuePair<MyDictionary<string, ScriptType>, string> form = ShipAreaTemplateManager.GetFormValidator("1")
                    .SetPostFormValidator("Shop_ApiManager", "ShipAreaTemplateEdit", "", "", "", false, "", "", true, true).ToSetHtml(item);

                model.FormItemList = new HtmlString(form.Value);

                scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));
                scriptCss.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// Renders a blank shipping area form whose submission is set to ShipAreaTemplateAdd.
        /// Unlike the other add pages, no query values or defaults are applied.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ShipAreaTemplateAdd", true, false)]
        [Description("添加配送信息管理")]
        public ActionResult ShipAreaTemplateAdd(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "添加配送信息管理");

            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));

            var item = new ShipAreaTemplate();
         
            var formItem = ShipAreaTemplateManager.GetFormValidator("1")
                .SetPostFormValidator("Shop_ApiManager", "ShipAreaTemplateAdd", "", "", "", false, "", "", true, true);

            KeyValuePair<MyDictionary<string, ScriptType>, string> form = formItem.ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);

            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));

            model.ScriptCss = new HtmlString(scriptCss.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion

        #region 运费模板配置

        /// <summary>
        /// Shipping template settings are a single record, handled like ShopConfig: the first
        /// record from GetModelbyAsc, or a blank ShipTemplate when none exists. A client-side
        /// toggle is added for the pricing fields.
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ShipTemplate", true, false)]
        [Description("运费模板配置")]
        public ActionResult ShipTemplate(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webInfo))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(webInfo, "运费模板配置");

            var item = ShipTemplateManager.GetModelbyAsc();
            if (item == null)
            {
                item = new ShipTemplate();
            }

            // groupName feeds both the form validator and the client script below, which calls
            // groupName1() for group 1. Keeping both uses on one variable keeps them in step.
            var groupName = "1";
            KeyValuePair<MyDictionary<string, ScriptType>, string> form = ShipTemplateManager.GetFormValidator(groupName)
                .SetPostFormValidator("shop_apimanager", "ShipTemplate", "", "", "", false, "", "", true, true).ToSetHtml(item);

            model.FormItemList = new HtmlString(form.Value);


            System.Text.StringBuilder scriptCss = new System.Text.StringBuilder();

            scriptCss.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl()));
            scriptCss.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList().AddRangeOrCover(form.Key)));

            // On change of #NoShipPriceType, the script compares groupName1().NoShipPriceType with
            // the enum member's name, which string concatenation inserts. When the value equals
            // NotShip, the FirstEstimate, FirstPrice, AddEstimate and AddPrice rows are hidden.
            // Any other value shows all four rows.
            scriptCss.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#NoShipPriceType", "change",
                @"if(groupName" + groupName + "().NoShipPriceType=='" + NoShipPriceType.NotShip + @"'){$('#FirstEstimate_liparent').hide();$('#FirstPrice_liparent').hide();$('#AddEstimate_liparent').hide();$('#AddPrice_liparent').hide();}else{$('#FirstEstimate_liparent').show();$('#FirstPrice_liparent').show();$('#AddEstimate_liparent').show();$('#AddPrice_liparent').show();}", true)));
            model.ScriptCss = new HtmlString(scriptCss.ToString());

            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion
    }
}
