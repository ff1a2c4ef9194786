/*
 * Supplies one permission-log entry for the record of users' shipping-address changes; the class
 * is marked serializable.
 */
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 用户修改收货地址历史记录日志类型
    /// </summary>
    [Serializable]
    public class UserAddressHistoryLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // The key comes from UserAddressHistoryList's string form.
            logTypeList.Add(UserAddressHistoryLogType.UserAddressHistoryList.ToString(), "用户收货地址记录管理");
            return logTypeList;
        }
    }
}
