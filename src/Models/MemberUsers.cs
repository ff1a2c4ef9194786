using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 会员
    /// </summary>
    public class MemberUsers
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; } = string.Empty;

        /// <summary>
        /// 头像
        /// </summary>
        public string Avatar { get; set; } = string.Empty;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Status { get; set; } = true;

        /// <summary>
        /// 默认头像
        /// </summary>
        public const string DefaultAvatar = "/scripts/images/avatar.png";

        /// <summary>
        /// 获取头像，未设置时返回默认头像
        /// </summary>
        public string GetAvatar()
        {
            return string.IsNullOrWhiteSpace(Avatar) ? DefaultAvatar : Avatar;
        }
    }
}
