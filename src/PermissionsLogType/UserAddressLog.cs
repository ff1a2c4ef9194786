/*
 * Supplies one permission-log entry for managing users' shipping addresses, through the
 * IPermissionsLogType contract.
 */
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 用户收货地址信息记录日志类型
    /// </summary>
    [Serializable]
    public class UserAddressLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // The key is UserAddressList's string form.
            logTypeList.Add(UserAddressLogType.UserAddressList.ToString(), "用户收货地址管理");
            return logTypeList;
        }
    }
}
