using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 商品规格（SKU）
    /// </summary>
    public class ProductSku
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// SKU 编码
        /// </summary>
        public string Sku { get; set; } = string.Empty;

        /// <summary>
        /// 规格值
        /// </summary>
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// 规格图片
        /// </summary>
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// 重量(Kg)
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 市场价
        /// </summary>
        public decimal MarketPrice { get; set; }

        /// <summary>
        /// 库存
        /// </summary>
        public long Stock { get; set; }

        /// <summary>
        /// 是否可售
        /// </summary>
        public bool Status { get; set; } = true;

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后修改IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;

        /// <summary>
        /// 所属商品
        /// </summary>
        public virtual Product Product { get; set; }
    }
}
