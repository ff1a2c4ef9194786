namespace Lanravia.Models
{
    /// <summary>
    /// 省/直辖市
    /// </summary>
    public class Province
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 所属国家/地区ID
        /// </summary>
        public int CountryID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string title { get; set; } = string.Empty;
    }
}
