using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 站点
    /// </summary>
    public class WebInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool status { get; set; }

        /// <summary>
        /// 复制方式
        /// </summary>
        public WebType CopyWebType { get; set; } = WebType.none;

        /// <summary>
        /// 被复制的站点ID
        /// </summary>
        public long CopyWebInfoId { get; set; }
    }
}
