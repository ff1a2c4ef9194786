using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 售后
    /// </summary>
    public class AfterSales
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public long UserOrderID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 凭证图片（逗号分隔）
        /// </summary>
        public string Images { get; set; } = string.Empty;

        /// <summary>
        /// 问题描述
        /// </summary>
        public string Content { get; set; } = string.Empty;

        /// <summary>
        /// 状态
        /// </summary>
        public AfterSalesStatus Status { get; set; } = AfterSalesStatus.已创建;

        /// <summary>
        /// 最后一条记录是否由用户发送（待处理）
        /// </summary>
        public bool IsUserLastReport { get; set; }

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
    }
}
