using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 售后记录
    /// </summary>
    public class AfterSalesHistory
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 售后ID
        /// </summary>
        public long AfterSalesID { get; set; }

        /// <summary>
        /// 发送方
        /// </summary>
        public SendFrom SendFrom { get; set; } = SendFrom.用户;

        /// <summary>
        /// 发送者ID（用户或管理员）
        /// </summary>
        public long UserAdminID { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public AfterSalesType AfterSalesType { get; set; } = AfterSalesType.Text;

        /// <summary>
        /// 内容（媒体为逗号分隔的地址）
        /// </summary>
        public string Content { get; set; } = string.Empty;

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 阅读时间
        /// </summary>
        public DateTime ReadTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 阅读IP
        /// </summary>
        public string ReadIp { get; set; } = string.Empty;

        /// <summary>
        /// 所属售后
        /// </summary>
        public virtual AfterSales AfterSales { get; set; }
    }
}
