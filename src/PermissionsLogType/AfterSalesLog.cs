/*
 * Registers the after-sales log type. RegistTo maps the AfterSalesList enum name to the label
 * shown for permission log entries.
 */
using Lanravia.Models;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 售后日志类型
    /// </summary>
    [System.Serializable]
    public class AfterSalesLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>
            {
                { AfterSalesLogType.AfterSalesList.ToString(), "售后工单管理" },
            };
            return dic;
        }
    }
}
