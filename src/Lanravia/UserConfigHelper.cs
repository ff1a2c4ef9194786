/*
 * Builds and checks the keyText that lets a guest open and pay for an order. The keyText is a
 * SHA-256 of the order id, the normalized email and a secret from appSettings. OrderDetailUrl
 * appends it to the order channel's detail URL, and the checks recompute the value and compare.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Lanravia
{
    /// <summary>
    /// 会员相关地址与访客订单凭证：订单链接带 keyText（订单号与邮箱的签名），访客凭它查看和支付订单
    /// </summary>
    public static class UserConfigHelper
    {
        /// <summary>
        /// 会员登录地址（appSettings 的 SignIn.LoginUrl）
        /// </summary>
        public static string LoginUrl => ConfigurationManager.AppSettings["SignIn.LoginUrl"] ?? "";

        /// <summary>
        /// 订单凭证
        /// </summary>
        static string GetKeyText(long orderId, string email)
        {
            var secret = ConfigurationManager.AppSettings["OrderKeySecret"] ?? "";
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(orderId + "|" + (email ?? "").Trim().ToLowerInvariant() + "|" + secret));
                // Only the first 12 of the 32 hash bytes are kept, giving 24 lowercase hex
                // characters.
                return string.Concat(hash.Take(12).Select(b => b.ToString("x2")));
            }
        }

        public static bool CheckOrderDetail(long orderId, string email, string keyText)
        {
            // An empty or null keyText is rejected before any comparison.
            return !string.IsNullOrEmpty(keyText) && keyText == GetKeyText(orderId, email);
        }

        /// <summary>
        /// Payment accepts exactly the keys that the order-detail check accepts.
        /// </summary>
        public static bool CheckPayment(long orderId, string email, string keyText) => CheckOrderDetail(orderId, email, keyText);

        /// <summary>
        /// 订单详细页地址（订单栏目的详细地址模板，带 keyText）
        /// </summary>
        public static string OrderDetailUrl(long orderId, string email)
        {
            // Takes the first channel whose channel type maps to controller "shop" and action
            // "order", compared without regard to case.
            var channel = MySystemData.MySystemDataServiceBase<Models.Channel>.GetAllList(0, c => c.Status, c => c.ID).FirstOrDefault(c =>
            {
                var type = WebInfoChannelTypeManager.GetModelbyCacheId(c.WebInfoChannelTypeId);
                return type != null && type.ControllerName.Equals("shop", StringComparison.OrdinalIgnoreCase) && type.ActionName.Equals("order", StringComparison.OrdinalIgnoreCase);
            });
            // With no matching channel the base URL is empty, and keyText is still appended to it
            // by IPUrlHelper.SetRequest.
            var url = channel == null ? "" : CommonMvc.GetChildUrl(channel.ChildUrl, channel.ID, orderId);
            return IPUrlHelper.SetRequest(url, "keyText", GetKeyText(orderId, email));
        }
    }
}
