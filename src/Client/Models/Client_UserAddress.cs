using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace Lanravia.Client.Models
{
    /// <summary>
    /// 用户地址
    /// </summary>
    [NotMapped]
    [Serializable]
    public class Client_UserAddress
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 地址别名
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string AsName { get; set; } = string.Empty;

        /// <summary>
        /// 名
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string FirstName { get; set; } = string.Empty;

        /// <summary>
        /// 姓
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string LastName { get; set; } = string.Empty;

        /// <summary>
        /// 街道地址
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string StreetAddress { get; set; } = string.Empty;

        /// <summary>
        /// 国家
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string Country { get; set; } = string.Empty;

        /// <summary>
        /// 省
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string Province { get; set; } = string.Empty;

        /// <summary>
        /// 城市
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string City { get; set; } = string.Empty;

        /// <summary>
        /// 邮政编码
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string ZipCode { get; set; } = string.Empty;

        /// <summary>
        /// 电话区号
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string PhoneCode { get; set; } = string.Empty;

        /// <summary>
        /// 电话号码
        /// </summary>
        [JsonConverter(typeof(RawStringConverter))]
        public string Phone { get; set; } = string.Empty;

        /// <summary>
        /// 是否是默认地址
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// 国家ID
        /// </summary>
        public int CountryID { get; set; }

        /// <summary>
        /// 省份ID
        /// </summary>
        public int ProvinceID { get; set; }
    }
}
