/*
 * Holds one member log entry: its type, the member's ID, mobile, email and user name, a message,
 * and the time and IP it was added.
 */
using Lanravia.Enum;
using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 会员日志
    /// </summary>
    public class MemberUsersLog
    {
        public long ID { get; set; }
        /// <summary>
        /// 日志类型
        /// </summary>
        public MemberUsersLogType LogType { get; set; }
        public long UserID { get; set; }
        public string Mobile { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        /// <summary>
        /// 内容
        /// </summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to TimeHelper.Now when the object is constructed, not when it is saved.
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
        public string AddIp { get; set; } = string.Empty;
    }
}
