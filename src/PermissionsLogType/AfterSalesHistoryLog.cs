/*
 * Registers the after-sales history log type. RegistTo maps the AfterSalesHistoryList enum name to
 * its display label for permission logs.
 */
using Lanravia.Models;
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 售后单日志类型
    /// </summary>
    [System.Serializable]
    public class AfterSalesHistoryLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>
            {
                { AfterSalesHistoryLogType.AfterSalesHistoryList.ToString(), "售后工单信息管理" },
            };
            return dic;
        }
    }
}
