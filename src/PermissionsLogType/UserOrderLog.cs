/*
 * Supplies one permission-log entry for order-information management.
 */
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 订单信息记录日志类型
    /// </summary>
    [Serializable]
    public class UserOrderLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            // Built anew on each call.
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // The key is UserOrderList's string form, paired with its display label.
            logTypeList.Add(UserOrderLogType.UserOrderList.ToString(), "订单信息管理");
            return logTypeList;
        }
    }
}
