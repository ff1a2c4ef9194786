using System;
using System.ComponentModel.DataAnnotations.Schema;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 订单商品
    /// </summary>
    public class UserOrderItem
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
        /// 商品ID
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 商品标题
        /// </summary>
        public string ProductTitle { get; set; } = string.Empty;

        /// <summary>
        /// SKU 编码
        /// </summary>
        public string Sku { get; set; } = string.Empty;

        /// <summary>
        /// 规格值
        /// </summary>
        public string value { get; set; } = string.Empty;

        /// <summary>
        /// 规格标题
        /// </summary>
        public string title { get; set; } = string.Empty;

        /// <summary>
        /// 图片
        /// </summary>
        public string image { get; set; } = string.Empty;

        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 市场价
        /// </summary>
        public decimal marketPrice { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public long number { get; set; }

        /// <summary>
        /// 是否已评价
        /// </summary>
        public bool IsRate { get; set; }

        /// <summary>
        /// 评价是否显示
        /// </summary>
        public bool IsRateShow { get; set; }

        /// <summary>
        /// 商品评分(1-5)
        /// </summary>
        public int ProductRate { get; set; }

        /// <summary>
        /// 评价图片（逗号分隔）
        /// </summary>
        public string RateImages { get; set; } = string.Empty;

        /// <summary>
        /// 评价内容
        /// </summary>
        public string RateComment { get; set; } = string.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime addTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string addIp { get; set; } = string.Empty;

        /// <summary>
        /// 评价时间
        /// </summary>
        public DateTime RateTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 评价IP
        /// </summary>
        public string RateIp { get; set; } = string.Empty;

        /// <summary>
        /// 下单前检查的商品状态（不入库）
        /// </summary>
        [NotMapped]
        public ShopCartStatus status { get; set; } = ShopCartStatus.Normal;
    }
}
