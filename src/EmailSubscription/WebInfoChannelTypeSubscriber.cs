/*
 * When a channel type with IsSetProduct is accepted, inserts its product config rows and its
 * permission menu entries, both built from the channel's ID, then removes the permissions menu
 * cache.
 */
using System.Security.Cryptography;
using System.Web;

namespace Lanravia.EmailSubscription
{
    /// <summary>
    /// 栏目-扩展参数-商品信息插入到表里面
    /// </summary>
    public class WebInfoChannelTypeSubscriber : ISubscriber<WebInfoChannelType>
    {
        public override string GetKey()
        {
            return "插入商品信息参数";
        }

        public override void Accept(WebInfoChannelType subject)
        {
            if (subject.IsSetProduct)
            {
                DAL.ProductConfigServices.InsertList(ProductConfigManager.GetConfigList(subject.ID));
                DAL.PermissionsMenuServices.Insert(ProductConfigManager.GetPermissionsMenuList(subject.ID, subject.TargetWebInfoId, subject.Name));
                // The cache is removed only after both inserts, so a menu that was cached before
                // them is not kept.
                BLL.PermissionsMenuManager.RemoveCache();
            }
        }
    }
}
