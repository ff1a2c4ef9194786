/*
 * Registers the product log type. RegistTo maps the ProductList enum name to the label shown for
 * permission log entries.
 */
using Lanravia.Models;
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 商品日志类型
    /// </summary>
    [System.Serializable]
    public class ProductLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>
            {
                { ProductLogType.ProductList.ToString(), "商品信息管理" },
            };
            return dic;
        }
    }
}
