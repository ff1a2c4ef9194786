using System;
using System.ComponentModel.DataAnnotations.Schema;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 购物车
    /// </summary>
    public class ShopCart
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }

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
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// 规格标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 图片
        /// </summary>
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// 加入时售价
        /// </summary>
        public decimal FirstPrice { get; set; }

        /// <summary>
        /// 加入时市场价
        /// </summary>
        public decimal FirstMarketPrice { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 市场价
        /// </summary>
        public decimal MarketPrice { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public long Number { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 状态（显示时计算，不入库）
        /// </summary>
        [NotMapped]
        public ShopCartStatus Status { get; set; } = ShopCartStatus.Normal;

        /// <summary>
        /// 商品地址（显示时计算，不入库）
        /// </summary>
        [NotMapped]
        public string ProductUrl { get; set; } = string.Empty;

        /// <summary>
        /// 当前库存（显示时计算，不入库）
        /// </summary>
        [NotMapped]
        public long Stock { get; set; }
    }
}
