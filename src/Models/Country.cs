namespace Lanravia.Models
{
    /// <summary>
    /// 国家/地区
    /// </summary>
    public class Country
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string title { get; set; } = string.Empty;

        /// <summary>
        /// 英文名称
        /// </summary>
        public string titleEn { get; set; } = string.Empty;
    }
}
