/*
 * Registers one permission-log type for shipping-area settings, keyed by the member's string form.
 */
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 运费配送地区设置记录日志类型
    /// </summary>
    [Serializable]
    public class ShipAreaTemplateLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            // Built anew on each call, so callers never share it.
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            logTypeList.Add(ShipAreaTemplateLogType.ShipAreaTemplateList.ToString(), "配送信息管理");
            return logTypeList;
        }
    }
}
