/*
 * Registers the product SKU log type. RegistTo maps the ProductSkuList enum name to the label
 * shown for permission log entries.
 */
using Lanravia.Models;
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 商品的SKU日志类型
    /// </summary>
    [System.Serializable]
    public class ProductSkuLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>
            {
                { ProductSkuLogType.ProductSkuList.ToString(), "商品库存信息管理" },
            };
            return dic;
        }
    }
}
