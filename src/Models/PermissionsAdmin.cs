namespace Lanravia.Models
{
    /// <summary>
    /// 管理员
    /// </summary>
    public class PermissionsAdmin
    {
        public long ID { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// 头像
        /// </summary>
        public string ProfilePhoto { get; set; } = string.Empty;
        /// <summary>
        /// 拥有的权限键（逗号分隔）
        /// </summary>
        public string PermissionsList { get; set; } = string.Empty;
    }
}
