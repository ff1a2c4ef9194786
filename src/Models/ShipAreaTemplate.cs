using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 配送区域运费模板
    /// </summary>
    public class ShipAreaTemplate
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 备注说明
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 配送区域（逗号分隔的 C_国家ID / P_省ID）
        /// </summary>
        public string Area { get; set; } = string.Empty;

        /// <summary>
        /// 首件/首重(Kg)
        /// </summary>
        public decimal FirstEstimate { get; set; }

        /// <summary>
        /// 首件/首重运费
        /// </summary>
        public decimal FirstPrice { get; set; }

        /// <summary>
        /// 续件/续重(Kg)
        /// </summary>
        public decimal AddEstimate { get; set; }

        /// <summary>
        /// 续件/续重运费
        /// </summary>
        public decimal AddPrice { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Status { get; set; } = true;

        /// <summary>
        /// 排序时间
        /// </summary>
        public DateTime sortTime { get; set; } = TimeHelper.Now;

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
