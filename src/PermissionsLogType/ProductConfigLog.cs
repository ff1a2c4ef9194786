/*
 * Registers the product-settings log type. RegistTo maps the ProductConfig enum name to the label
 * shown for permission log entries.
 */
using Lanravia.Models;
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 商品默认设置日志类型
    /// </summary>
    public class ProductConfigLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>
            {
                { ProductConfigLogType.ProductConfig.ToString(), "商品信息设置信息" },
            };
            return dic;
        }
    }
}
