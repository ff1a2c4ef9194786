/*
 * Supplies one permission-log entry for shopping-cart management via IPermissionsLogType.
 */
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 购物车记录日志类型
    /// </summary>
    [Serializable]
    public class ShopCartLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // The key is ShopCartList's string form, paired with its display label.
            logTypeList.Add(ShopCartLogType.ShopCartList.ToString(), "购物车管理");
            return logTypeList;
        }
    }  
}
