namespace Lanravia.Models
{
    /// <summary>
    /// 前台模板（Views/Shop/{Name}.cshtml）
    /// </summary>
    public class RazorCshtml
    {
        public long ID { get; set; }
        /// <summary>
        /// 模板名
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
