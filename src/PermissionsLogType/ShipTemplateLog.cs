
/*
 * Supplies one permission-log entry for freight-template management.
 */
namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 用户运费模板设置记录日志类型
    /// </summary>
    public class ShipTemplateLog : IPermissionsLogType
    {
        public MyDictionary<string, string> RegistTo()
        {
            MyDictionary<string, string> logTypeList = new MyDictionary<string, string>();
            // The key is ShipTemplate's string form and the value its display label.
            logTypeList.Add(ShipTemplateLogType.ShipTemplate.ToString(), "运费模板管理");
            return logTypeList;
        }
    }
}
