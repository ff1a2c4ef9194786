using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lanravia.Models
{
    /// <summary>
    /// 商品
    /// </summary>
    public class Product
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 所属栏目ID
        /// </summary>
        public long channelId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; } = string.Empty;

        /// <summary>
        /// 副标题
        /// </summary>
        public string titleSub { get; set; } = string.Empty;

        /// <summary>
        /// 网页标题
        /// </summary>
        public string seoTitle { get; set; } = string.Empty;

        /// <summary>
        /// 网页关键词
        /// </summary>
        public string seoKeywords { get; set; } = string.Empty;

        /// <summary>
        /// 网页描述
        /// </summary>
        public string seoDescription { get; set; } = string.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime addTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string addIp { get; set; } = string.Empty;

        /// <summary>
        /// 排序时间
        /// </summary>
        public DateTime sortTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime lastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后修改IP
        /// </summary>
        public string lastIp { get; set; } = string.Empty;

        /// <summary>
        /// 是否推荐
        /// </summary>
        public bool isTop { get; set; } = true;

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool Status { get; set; } = true;

        /// <summary>
        /// 是否蓝牙
        /// </summary>
        public bool isBluetooth { get; set; } = true;

        /// <summary>
        /// 点击数
        /// </summary>
        public long clicks { get; set; }

        /// <summary>
        /// 销量
        /// </summary>
        public long saleCount { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string img { get; set; } = string.Empty;

        /// <summary>
        /// 图片
        /// </summary>
        public string image { get; set; } = string.Empty;

        /// <summary>
        /// 图集
        /// </summary>
        public string images { get; set; } = string.Empty;

        /// <summary>
        /// 介绍
        /// </summary>
        public string comment { get; set; } = string.Empty;

        /// <summary>
        /// 规格参数
        /// </summary>
        public string parameter { get; set; } = string.Empty;

        /// <summary>
        /// 包装清单
        /// </summary>
        public string packing { get; set; } = string.Empty;

        /// <summary>
        /// 规格数据（SkuTableVueModel 列表的 JSON，仅提交时使用，不入库）
        /// </summary>
        [NotMapped]
        public string SpecData { get; set; } = string.Empty;

        /// <summary>
        /// 所属栏目
        /// </summary>
        public virtual Channel Channel { get; set; }

        /// <summary>
        /// 商品规格列表
        /// </summary>
        public virtual List<ProductSku> ProductSkuList { get; set; }
    }
}
