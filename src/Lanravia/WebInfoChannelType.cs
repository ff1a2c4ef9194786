namespace Lanravia
{
    /// <summary>
    /// 栏目类型（决定栏目使用的控制器、动作与模板）
    /// </summary>
    public class WebInfoChannelType
    {
        public long ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 控制器名
        /// </summary>
        public string ControllerName { get; set; } = string.Empty;

        /// <summary>
        /// 动作名
        /// </summary>
        public string ActionName { get; set; } = string.Empty;

        /// <summary>
        /// 列表页模板ID
        /// </summary>
        public long RazorCshtmlId { get; set; }

        /// <summary>
        /// 详情页模板ID
        /// </summary>
        public long ChildRazorCshtmlId { get; set; }

        /// <summary>
        /// 是否商品类型（创建时插入商品字段设置和权限菜单）
        /// </summary>
        public bool IsSetProduct { get; set; }

        /// <summary>
        /// 所属站点ID
        /// </summary>
        public long TargetWebInfoId { get; set; }
    }
}
