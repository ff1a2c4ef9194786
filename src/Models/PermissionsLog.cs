using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 管理员操作日志
    /// </summary>
    public class PermissionsLog
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 日志类型（枚举名称）
        /// </summary>
        public string LogType { get; set; } = string.Empty;

        /// <summary>
        /// 日志类型显示名
        /// </summary>
        public string LogTypeName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员ID
        /// </summary>
        public long AdminId { get; set; }

        /// <summary>
        /// 管理员用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员姓名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 日志标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 相关数据（JSON）
        /// </summary>
        public string Data { get; set; } = string.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; }

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
    }
}
