/*
 * Serves the shop's storefront pages (cart/order list, order detail, online payment, product list,
 * product detail) by loading the site, the channel and, on detail pages, the order or product,
 * then rendering a Razor view chosen per channel. Every action runs the same checks in sequence:
 * the site from webId and the one from realWebId must exist and be enabled, the channel must exist
 * and be enabled, and its channel type must map to controller "shop" and the expected action. Any
 * failed check returns the not-found result. Login is enforced by the model after the channel is
 * set, and SEO meta falls back to the channel's values. The view comes from the channel's template
 * id when that id is in the template dictionary, otherwise from the channel type's.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;
using Lanravia.BLL;
using Lanravia.Models;
using System.Web;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// Every page action here carries ValidateInput(false) and PageMemberUserValidate, and ends
    /// with the same two-step lookup of the view template.
    /// </summary>
    public class ShopController : Controller
    {
        #region 网页
        /// <summary>
        /// 购物车页面
        /// </summary>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult Order(long webId, long realWebId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            // webId picks the site whose content is shown; it is read from cache and rejected when
            // missing or when its status is false.
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // realWebId is resolved separately; only its ID is passed on to the model, next to the
            // content site.
            WebInfo realWebInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (realWebInfo == null || !realWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // Creates a non-generic model for a list page; isDetail is false here and true in the
            // three detail actions.
            WebController.WebModel model = new WebController.WebModel(webInfo, realWebInfo.ID);
            model.isDetail = false;

            var seoTitle = "";
            var seoKeywords = "";
            var seoDescription = "";

            // pageIndex defaults to 0, so any value below 1 becomes 1. For example, -3 and 0 both
            // give page 1, while 4 stays 4.
            if (pageIndex < 1)
            {
                model.pageIndex = 1;
            }
            else
            {
                model.pageIndex = pageIndex;
            }
            model.keyText = keyText;

            // A channel that is missing and a disabled channel both end in the same not-found
            // result, so a caller cannot tell them apart.
            Channel channel = ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            else
            {
                if (!channel.Status)
                {
                    return CommonMvc.RedirectToNotFoundResult();
                }
            }

            //验证节点类型
            WebInfoChannelType webInfoChannelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            // The names are lowercased before comparing, so "Shop"/"Order" still passes. A channel
            // of any other type cannot be shown through this action, even when its id is valid.
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "shop" || webInfoChannelType.ActionName.ToLower() != "order")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            model.SetChannel(channel);

            // SetLogin must run after SetChannel. When the returned pair has Key true, its Value
            // result is returned in place of the page.
            var loginResult = model.SetLogin(channel.IsLogin);
            if (loginResult.Key)
            {
                return loginResult.Value;
            }
            model.Title = channel.Title;

            // The three SEO strings start empty here, so the condition holds and the channel's SEO
            // title, keywords and description fill the page meta.
            if (seoTitle.IsNullOrWhiteSpace() && seoKeywords.IsNullOrWhiteSpace() && seoDescription.IsNullOrWhiteSpace())
            {
                seoTitle = model.channel.SeoTitle;
                seoKeywords = model.channel.SeoKeywords;
                seoDescription = model.channel.SeoDescription;
            }

            StringBuilder scriptCss = new StringBuilder();
            // The builder has nothing appended, so ScriptCss is always an empty HtmlString on this
            // page.
            model.ScriptCss = new HtmlString(scriptCss.ToString());

            model.SetMeta(model.Title, seoTitle, seoKeywords, seoDescription);
            var razorCshtmls = RazorCshtmlManager.GetAllDictionaryTo();
            // List pages use RazorCshtmlId. The channel's own template wins only when its id is a
            // key in the template dictionary.
            if (razorCshtmls.ContainsKey(channel.RazorCshtmlId))
            {
                return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), model);
            }
            // Falls back to the channel type's template. When that id is also absent, Name is null
            // and the path passed to GetCshtmlPath is just ".cshtml".
            return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), model);
        }

        /// <summary>
        /// 订单详细页面
        /// </summary>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult OrderDetail(long webId, long realWebId = 0, long articleId = 0, long channelId = 0, string keyText = null)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            WebInfo realWebInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (realWebInfo == null || !realWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // Detail pages use the generic model so that Content can hold the loaded UserOrder.
            WebController.WebModel<UserOrder> model = new WebController.WebModel<UserOrder>(webInfo, realWebInfo.ID);
            model.isDetail = true;

            var seoTitle = "";
            var seoKeywords = "";
            var seoDescription = "";

            // Detail pages have no paging and always use page 1. keyText is still kept, because
            // the access check below reads it from the model.
            model.pageIndex = 1;
            model.keyText = keyText;

            Channel channel = ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            else
            {
                if (!channel.Status)
                {
                    return CommonMvc.RedirectToNotFoundResult();
                }
            }
            model.SetChannel(channel);

            var loginResult = model.SetLogin(channel.IsLogin);
            if (loginResult.Key)
            {
                return loginResult.Value;
            }

            //验证当前节点ID是否正确
            Channel currentChannel = ChannelManager.GetModelbyCacheId(channelId);
            // This second lookup uses the same channelId as the first, so it repeats the earlier
            // null check before the type check.
            if (currentChannel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            //验证节点类型
            WebInfoChannelType currentWebInfoChannelType = WebInfoChannelTypeManager.GetModelbyCacheId(currentChannel.WebInfoChannelTypeId);
            // Order details share the "order" channel type with the cart page, so both are reached
            // through the same channel.
            if (currentWebInfoChannelType == null || currentWebInfoChannelType.ControllerName.ToLower() != "shop" || currentWebInfoChannelType.ActionName.ToLower() != "order")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            //验证订单是否存在
            var order = UserOrderManager.GetModelbyId(articleId);
            // articleId carries the order id. An unknown id gives not-found before any ownership
            // check runs.
            if (order == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // Access passes when the order has a positive UserID equal to the current user's id.
            // Otherwise CheckOrderDetail must accept the order id, its email and keyText. Example:
            // a guest order with UserID 0 always needs the keyText check, while user 5 opening an
            // order with UserID 5 skips it.
            if ((order.UserID <= 0 || order.UserID != model.userId) && !UserConfigHelper.CheckOrderDetail(order.ID, order.Email, model.keyText))
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            model.articleId = order.ID;

            // Order items are loaded only when the order came back without its item list, so the
            // view can list them in either case.
            if (order.UserOrderItemList == null)
            {
                order.UserOrderItemList = UserOrderItemManager.GetListbyOrderId(order.ID);
            }

            model.Content = order;
            model.Title = channel.Title;

            if (seoTitle.IsNullOrWhiteSpace() && seoKeywords.IsNullOrWhiteSpace() && seoDescription.IsNullOrWhiteSpace())
            {
                seoTitle = model.channel.SeoTitle;
                seoKeywords = model.channel.SeoKeywords;
                seoDescription = model.channel.SeoDescription;
            }

            StringBuilder scriptCss = new StringBuilder();

            model.ScriptCss = new HtmlString(scriptCss.ToString());

            model.SetMeta(model.Title, seoTitle, seoKeywords, seoDescription);
            var razorCshtmls = RazorCshtmlManager.GetAllDictionaryTo();
            // Detail views use ChildRazorCshtmlId, with the channel type's child template as the
            // fallback.
            if (razorCshtmls.ContainsKey(channel.ChildRazorCshtmlId))
            {
                return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(channel.ChildRazorCshtmlId)?.Name + ".cshtml"), model);
            }
            return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(currentWebInfoChannelType.ChildRazorCshtmlId)?.Name + ".cshtml"), model);
        }

        /// <summary>
        /// 在线支付页面
        /// </summary>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult PaymentDetail(long webId, long realWebId = 0, long articleId = 0, long channelId = 0, string keyText = null)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            WebInfo realWebInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (realWebInfo == null || !realWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // The payment page also carries the order as Content, so the view can show the amount
            // and items to be paid.
            WebController.WebModel<UserOrder> model = new WebController.WebModel<UserOrder>(webInfo, realWebInfo.ID);
            model.isDetail = true;

            var seoTitle = "";
            var seoKeywords = "";
            var seoDescription = "";

            model.pageIndex = 1;
            model.keyText = keyText;

            Channel channel = ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            else
            {
                if (!channel.Status)
                {
                    return CommonMvc.RedirectToNotFoundResult();
                }
            }

            //验证节点类型
            WebInfoChannelType webInfoChannelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            // Unlike the other pages, payment requires a channel type whose action is "payment".
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "shop" || webInfoChannelType.ActionName.ToLower() != "payment")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            model.SetChannel(channel);

            var loginResult = model.SetLogin(channel.IsLogin);
            if (loginResult.Key)
            {
                return loginResult.Value;
            }
            model.Title = channel.Title;

            if (seoTitle.IsNullOrWhiteSpace() && seoKeywords.IsNullOrWhiteSpace() && seoDescription.IsNullOrWhiteSpace())
            {
                seoTitle = model.channel.SeoTitle;
                seoKeywords = model.channel.SeoKeywords;
                seoDescription = model.channel.SeoDescription;
            }

            //验证订单是否存在
            var order = UserOrderManager.GetModelbyId(articleId);
            if (order == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // Same ownership rule as order details, but the non-owner path goes through
            // CheckPayment and passes the raw keyText parameter.
            if ((order.UserID <= 0 || order.UserID != model.userId) && !UserConfigHelper.CheckPayment(order.ID, order.Email, keyText))
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            // Only orders in UserOrderStatus.待支付 show the payment page. Any other status redirects
            // to the order-detail URL built from the order id and email.
            if (order.Status != UserOrderStatus.待支付)
            {
                return new RedirectResult(model.GetWebUrl(UserConfigHelper.OrderDetailUrl(order.ID, order.Email)));
            }

            model.articleId = order.ID;
            // Items are filled in only for orders that will be rendered, after the status redirect
            // has been ruled out.
            if (order.UserOrderItemList == null)
            {
                order.UserOrderItemList = UserOrderItemManager.GetListbyOrderId(order.ID);
            }

            model.Content = order;

            StringBuilder scriptCss = new StringBuilder();
            model.ScriptCss = new HtmlString(scriptCss.ToString());

            model.SetMeta(model.Title, seoTitle, seoKeywords, seoDescription);
            var razorCshtmls = RazorCshtmlManager.GetAllDictionaryTo();
            if (razorCshtmls.ContainsKey(channel.ChildRazorCshtmlId))
            {
                return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(channel.ChildRazorCshtmlId)?.Name + ".cshtml"), model);
            }
            return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(webInfoChannelType.ChildRazorCshtmlId)?.Name + ".cshtml"), model);
        }

        /// <summary>
        /// 商品页面
        /// </summary>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult Product(long webId, long realWebId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            WebInfo realWebInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (realWebInfo == null || !realWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            WebController.WebModel model = new WebController.WebModel(webInfo, realWebInfo.ID);
            model.isDetail = false;

            var seoTitle = "";
            var seoKeywords = "";
            var seoDescription = "";

            // Same page clamp as Order: a pageIndex below 1 becomes page 1.
            if (pageIndex < 1)
            {
                model.pageIndex = 1;
            }
            else
            {
                model.pageIndex = pageIndex;
            }
            model.keyText = keyText;

            Channel channel = ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            else
            {
                if (!channel.Status)
                {
                    return CommonMvc.RedirectToNotFoundResult();
                }
            }

            //验证节点类型
            WebInfoChannelType webInfoChannelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            // Product lists require a channel type with action "product". The detail action checks
            // the same value, so list and detail share one channel type.
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "shop" || webInfoChannelType.ActionName.ToLower() != "product")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            model.SetChannel(channel);

            var loginResult = model.SetLogin(channel.IsLogin);
            if (loginResult.Key)
            {
                return loginResult.Value;
            }
            model.Title = channel.Title;

            if (seoTitle.IsNullOrWhiteSpace() && seoKeywords.IsNullOrWhiteSpace() && seoDescription.IsNullOrWhiteSpace())
            {
                seoTitle = model.channel.SeoTitle;
                seoKeywords = model.channel.SeoKeywords;
                seoDescription = model.channel.SeoDescription;
            }

            StringBuilder scriptCss = new StringBuilder();
            model.ScriptCss = new HtmlString(scriptCss.ToString());

            model.SetMeta(model.Title, seoTitle, seoKeywords, seoDescription);

            var razorCshtmls = RazorCshtmlManager.GetAllDictionaryTo();
            // Chooses the list template: the channel's RazorCshtmlId first, then the channel
            // type's.
            if (razorCshtmls.ContainsKey(channel.RazorCshtmlId))
            {
                return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), model);
            }
            return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), model);
        }

        /// <summary>
        /// 商品详细页面
        /// </summary>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult ProductDetail(long webId, long realWebId = 0, long articleId = 0, long channelId = 0, string keyText = null)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            WebInfo realWebInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (realWebInfo == null || !realWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            WebController.WebModel<Product> model = new WebController.WebModel<Product>(webInfo, realWebInfo.ID);
            model.isDetail = true;

            var seoTitle = "";
            var seoKeywords = "";
            var seoDescription = "";

            model.pageIndex = 1;
            model.keyText = keyText;

            // The product is loaded first here, before any channel, and a disabled product (Status
            // false) is treated as not found.
            Product article = ProductManager.GetModelbyId(articleId);
            if (article == null || !article.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            //验证当前节点ID是否正确
            if (article.channelId != channelId)
            {
                // When the URL's channelId differs from the product's own channel, the two
                // channels' child URLs are compared, ignoring case. If both are null they count as
                // equal and no redirect happens.
                var articleChildUrl = ChannelManager.GetChannelChildUrl(article.channelId);
                // Only when the child URLs differ is the visitor sent to the product's own
                // channel. Channels that share a child URL can show each other's products in
                // place.
                if (articleChildUrl?.ToLower() != ChannelManager.GetChannelChildUrl(channelId)?.ToLower())
                {
                    var articleChannel = ChannelManager.GetModelbyCacheId(article.channelId);
                    if (articleChannel == null)
                    {
                        return CommonMvc.RedirectToNotFoundResult();
                    }
                    else
                    {
                        if (!articleChannel.Status)
                        {
                            return CommonMvc.RedirectToNotFoundResult();
                        }
                        // ChildUrl is preferred over Url for the redirect. In both, the
                        // {channelId} and {articleId} placeholders are replaced, so
                        // "/p/{channelId}/{articleId}" with channel 3 and product 42 becomes
                        // "/p/3/42".
                        if (!articleChannel.ChildUrl.IsNullOrWhiteSpace())
                        {
                            return new RedirectResult(model.GetWebUrl(articleChannel.ChildUrl.Replace("{channelId}", article.channelId.ToString()).Replace("{articleId}", article.ID.ToString())));
                        }
                        return new RedirectResult(model.GetWebUrl(articleChannel.Url.Replace("{channelId}", article.channelId.ToString()).Replace("{articleId}", article.ID.ToString())));
                    }
                }
            }
            // From here on, the product's own channel drives SetChannel and login, while the
            // requested channelId is used only for the type check and the template fallback.
            model.articleId = article.ID;

            // The in-memory count is raised so this view shows the new value at once. UpdateClicks
            // then records the click in storage.
            article.clicks = article.clicks + 1;
            model.Content = article;
            seoTitle = article.seoTitle;
            seoKeywords = article.seoKeywords;
            seoDescription = article.seoDescription;

            ProductManager.UpdateClicks(article.ID);

            // Channel settings, login and meta come from the product's channel, not from the
            // channelId in the request.
            Channel channel = ChannelManager.GetModelbyCacheId(article.channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            model.SetChannel(channel);

            var loginResult = model.SetLogin(channel.IsLogin);
            if (loginResult.Key)
            {
                return loginResult.Value;
            }
            model.Title = article.title;

            StringBuilder scriptCss = new StringBuilder();
            model.ScriptCss = new HtmlString(scriptCss.ToString());

            model.SetMeta(model.Title, seoTitle, seoKeywords, seoDescription);

            //验证节点类型
            Channel currentChannel = ChannelManager.GetModelbyCacheId(channelId);
            // The requested channel is fetched again here only to validate its type. Its disabled
            // status is not checked at this point.
            if (currentChannel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfoChannelType webInfoChannelType = WebInfoChannelTypeManager.GetModelbyCacheId(currentChannel.WebInfoChannelTypeId);
            // When the requested channel's type is not shop/product, the result is not-found even
            // though the product itself was valid.
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "shop" || webInfoChannelType.ActionName.ToLower() != "product")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            var razorCshtmls = RazorCshtmlManager.GetAllDictionaryTo();
            // The template comes from the product channel's ChildRazorCshtmlId, falling back to
            // the child template of the requested channel's type.
            if (razorCshtmls.ContainsKey(channel.ChildRazorCshtmlId))
            {
                return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(channel.ChildRazorCshtmlId)?.Name + ".cshtml"), model);
            }
            return View(model.GetCshtmlPath(razorCshtmls.GetValueOrDefault(webInfoChannelType.ChildRazorCshtmlId)?.Name + ".cshtml"), model);
        }

        #endregion 网页
    }
}
