
/*
 * Supplies one permission-log entry for shop-configuration management.
 */
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 商城配置记录日志类型
    /// </summary>
    public class ShopConfigLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            // A new single-entry dictionary is built on each call, so callers never share it.
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            logTypeList.Add(ShopConfigLogType.ShopConfig.ToString(), "商城配置管理");
            return logTypeList;
        }
    }
}
