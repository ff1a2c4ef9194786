using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 权限菜单
    /// </summary>
    public class PermissionsMenu
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 父级菜单ID
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 左值
        /// </summary>
        public long LeftId { get; set; }

        /// <summary>
        /// 右值
        /// </summary>
        public long RightId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 图标
        /// </summary>
        public string IconCode { get; set; } = string.Empty;

        /// <summary>
        /// 地址
        /// </summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// 权限键
        /// </summary>
        public string CheckKey { get; set; } = string.Empty;

        /// <summary>
        /// 是否新窗口打开
        /// </summary>
        public bool IsOpenNew { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public long Leveled { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public long PId { get; set; }

        /// <summary>
        /// 子菜单数
        /// </summary>
        public long Count { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Status { get; set; } = true;

        /// <summary>
        /// 是否显示在菜单
        /// </summary>
        public bool IsDisplay { get; set; } = true;

        /// <summary>
        /// 是否验证权限
        /// </summary>
        public bool IsVerify { get; set; } = true;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后修改IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;

        /// <summary>
        /// 所属站点ID
        /// </summary>
        public long WebInfoId { get; set; }

        /// <summary>
        /// 附加权限列表
        /// </summary>
        public string PermissionsList { get; set; } = string.Empty;
    }
}
