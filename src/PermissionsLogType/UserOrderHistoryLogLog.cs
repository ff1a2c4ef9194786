/*
 * Supplies one permission-log entry for the order operation-history records, via the
 * IPermissionsLogType contract.
 */
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 订单操作记录日志类型
    /// </summary>
    [Serializable]
    public class UserOrderHistoryLogLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // The key is UserOrderHistoryLogList's string form, paired with its label.
            logTypeList.Add(UserOrderHistoryLogLogType.UserOrderHistoryLogList.ToString(), "订单操作记录管理");
            return logTypeList;
        }
    }
}
