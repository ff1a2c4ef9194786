using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 订单记录
    /// </summary>
    public class UserOrderHistoryLog
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public long UserOrderID { get; set; }

        /// <summary>
        /// 操作者ID（用户或管理员）
        /// </summary>
        public long ExecuteUserID { get; set; }

        /// <summary>
        /// 操作者名称
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 操作者类型
        /// </summary>
        public UserOrderLogType UserOrderLogType { get; set; } = UserOrderLogType.系统;

        /// <summary>
        /// 操作
        /// </summary>
        public UserOrderHistoryAction UserAction { get; set; } = UserOrderHistoryAction.创建订单;

        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long ConfigID { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string ConfigName { get; set; } = string.Empty;

        /// <summary>
        /// 交易号
        /// </summary>
        public string TradeNo { get; set; } = string.Empty;

        /// <summary>
        /// 退款交易号
        /// </summary>
        public string RefundTradeNo { get; set; } = string.Empty;

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
    }
}
