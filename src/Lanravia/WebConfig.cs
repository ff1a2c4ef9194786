namespace Lanravia
{
    /// <summary>
    /// 站点运行配置（取自 Web.config 的 appSettings）
    /// </summary>
    public class WebConfig
    {
        /// <summary>
        /// 是否调试模式（appSettings 的 isDeBug，缺省为 false）
        /// </summary>
        public bool isDeBug { get; set; }
    }
}
