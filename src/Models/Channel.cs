using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 栏目
    /// </summary>
    public class Channel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 所属站点ID
        /// </summary>
        public long WebInfoId { get; set; }

        /// <summary>
        /// 栏目类型ID
        /// </summary>
        public long WebInfoChannelTypeId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 网页标题
        /// </summary>
        public string SeoTitle { get; set; } = string.Empty;

        /// <summary>
        /// 网页关键词
        /// </summary>
        public string SeoKeywords { get; set; } = string.Empty;

        /// <summary>
        /// 网页描述
        /// </summary>
        public string SeoDescription { get; set; } = string.Empty;

        /// <summary>
        /// 栏目地址
        /// </summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// 详情地址模板（含 {channelId}、{articleId}）
        /// </summary>
        public string ChildUrl { get; set; } = string.Empty;

        /// <summary>
        /// 列表页模板ID（0 为使用栏目类型的模板）
        /// </summary>
        public long RazorCshtmlId { get; set; }

        /// <summary>
        /// 详情页模板ID（0 为使用栏目类型的模板）
        /// </summary>
        public long ChildRazorCshtmlId { get; set; }

        /// <summary>
        /// 层级（顶级为 1）
        /// </summary>
        public long Leveled { get; set; } = 1;

        /// <summary>
        /// 是否登录后访问
        /// </summary>
        public bool IsLogin { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Status { get; set; } = true;
    }
}
