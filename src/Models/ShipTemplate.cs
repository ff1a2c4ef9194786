using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 运费模板（全局）
    /// </summary>
    public class ShipTemplate
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 计费方式
        /// </summary>
        public ShipTemplateType ShipTemplateType { get; set; } = ShipTemplateType.Number;

        /// <summary>
        /// 不在预设配送区域时的处理
        /// </summary>
        public NoShipPriceType NoShipPriceType { get; set; } = NoShipPriceType.NotShip;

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
