
/*
 * Supplies one permission-log entry for the shipping-address field configuration.
 */
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 用户收货地址配置设置记录日志类型
    /// </summary>
    public class UserAddressConfigLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // Keyed by UserAddressConfig's string form, with a user-profile settings label.
            logTypeList.Add(UserAddressConfigLogType.UserAddressConfig.ToString(), "用户资料配置设置信息");
            return logTypeList;
        }
    }
}
