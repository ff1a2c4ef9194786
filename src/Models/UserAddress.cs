using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 收货地址
    /// </summary>
    public class UserAddress
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 是否默认地址
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// 备注名
        /// </summary>
        public string AsName { get; set; } = string.Empty;

        /// <summary>
        /// 名
        /// </summary>
        public string FirstName { get; set; } = string.Empty;

        /// <summary>
        /// 姓
        /// </summary>
        public string LastName { get; set; } = string.Empty;

        /// <summary>
        /// 详细地址
        /// </summary>
        public string StreetAddress { get; set; } = string.Empty;

        /// <summary>
        /// 国家/地区ID
        /// </summary>
        public int CountryID { get; set; }

        /// <summary>
        /// 省/直辖市ID
        /// </summary>
        public int ProvinceID { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string City { get; set; } = string.Empty;

        /// <summary>
        /// 邮编
        /// </summary>
        public string ZipCode { get; set; } = string.Empty;

        /// <summary>
        /// 国际区号
        /// </summary>
        public string PhoneCode { get; set; } = string.Empty;

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Phone { get; set; } = string.Empty;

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

        /// <summary>
        /// 所属会员
        /// </summary>
        public virtual MemberUsers User { get; set; }
    }
}
