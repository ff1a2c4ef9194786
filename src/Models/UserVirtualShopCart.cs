using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 游客购物车项（存于 Cookie）
    /// </summary>
    public class UserVirtualShopCart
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
        /// SKU 编码
        /// </summary>
        public string Sku { get; set; } = string.Empty;

        /// <summary>
        /// 数量
        /// </summary>
        public long number { get; set; }
    }
}
