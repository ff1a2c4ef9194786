namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 权限日志类型注册接口
    /// </summary>
    public interface IPermissionsLogType
    {
        /// <summary>
        /// 注册日志类型（键：类型名，值：显示名）
        /// </summary>
        MyDictionary<string, string> RegistTo();
    }
}
