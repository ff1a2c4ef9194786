using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 订单
    /// </summary>
    public class UserOrder
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ID（游客为 0）
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; } = string.Empty;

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
        /// 国家/地区
        /// </summary>
        public string Country { get; set; } = string.Empty;

        /// <summary>
        /// 省/直辖市
        /// </summary>
        public string Province { get; set; } = string.Empty;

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
        /// 是否需要帐单
        /// </summary>
        public bool IsBill { get; set; }

        /// <summary>
        /// 帐单地址是否与收货地址不同
        /// </summary>
        public bool IsBillDifferent { get; set; }

        /// <summary>
        /// 帐单-详细地址
        /// </summary>
        public string BillStreetAddress { get; set; } = string.Empty;

        /// <summary>
        /// 帐单-国家/地区ID
        /// </summary>
        public int BillCountryID { get; set; }

        /// <summary>
        /// 帐单-省/直辖市ID
        /// </summary>
        public int BillProvinceID { get; set; }

        /// <summary>
        /// 帐单-国家/地区
        /// </summary>
        public string BillCountry { get; set; } = string.Empty;

        /// <summary>
        /// 帐单-省/直辖市
        /// </summary>
        public string BillProvince { get; set; } = string.Empty;

        /// <summary>
        /// 帐单-城市
        /// </summary>
        public string BillCity { get; set; } = string.Empty;

        /// <summary>
        /// 帐单-邮编
        /// </summary>
        public string BillZipCode { get; set; } = string.Empty;

        /// <summary>
        /// 帐单-国际区号
        /// </summary>
        public string BillPhoneCode { get; set; } = string.Empty;

        /// <summary>
        /// 帐单-联系电话
        /// </summary>
        public string BillPhone { get; set; } = string.Empty;

        /// <summary>
        /// 订单备注
        /// </summary>
        public string Notes { get; set; } = string.Empty;

        /// <summary>
        /// 管理员备注
        /// </summary>
        public string Marks { get; set; } = string.Empty;

        /// <summary>
        /// 是否订阅资讯
        /// </summary>
        public bool Subscribe { get; set; }

        /// <summary>
        /// 是否保存地址
        /// </summary>
        public bool SaveAddress { get; set; }

        /// <summary>
        /// 商品费用
        /// </summary>
        public decimal ProductPrice { get; set; }

        /// <summary>
        /// 运费
        /// </summary>
        public decimal ShipPrice { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalPrice { get; set; }

        /// <summary>
        /// 应付金额
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 已付金额
        /// </summary>
        public decimal PayPrice { get; set; }

        /// <summary>
        /// 已退金额
        /// </summary>
        public decimal ReturnPrice { get; set; }

        /// <summary>
        /// 货币单位
        /// </summary>
        public string CurrencySymbol { get; set; } = string.Empty;

        /// <summary>
        /// 商品数量
        /// </summary>
        public long ProductCount { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public UserOrderStatus Status { get; set; } = UserOrderStatus.待支付;

        /// <summary>
        /// 是否有退款/纠纷
        /// </summary>
        public bool HasReturn { get; set; }

        /// <summary>
        /// 关闭原因
        /// </summary>
        public string CloseReason { get; set; } = string.Empty;

        /// <summary>
        /// 是否已发货
        /// </summary>
        public bool IsShip { get; set; }

        /// <summary>
        /// 物流渠道
        /// </summary>
        public string ShipChannel { get; set; } = string.Empty;

        /// <summary>
        /// 物流单号
        /// </summary>
        public string ShipNo { get; set; } = string.Empty;

        /// <summary>
        /// 是否已评价
        /// </summary>
        public bool IsRate { get; set; }

        /// <summary>
        /// 卖家服务评分(1-5)
        /// </summary>
        public int SellerServiceRate { get; set; }

        /// <summary>
        /// 物流服务评分(1-5)
        /// </summary>
        public int LogisticsRate { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 是否已支付
        /// </summary>
        public bool IsPay { get; set; }

        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long PayConfigID { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayName { get; set; } = string.Empty;

        /// <summary>
        /// 支付交易号
        /// </summary>
        public string PayTradeNo { get; set; } = string.Empty;

        /// <summary>
        /// 支付时间（未支付时为自动关闭的截止时间）
        /// </summary>
        public DateTime PayTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime ShipTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 是否已收货
        /// </summary>
        public bool HasReceived { get; set; }

        /// <summary>
        /// 收货时间（发货后为自动收货的截止时间）
        /// </summary>
        public DateTime ReceivingTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 评价时间
        /// </summary>
        public DateTime RateTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 运费提示（显示时计算，不入库）
        /// </summary>
        [NotMapped]
        public string ShipTips { get; set; } = string.Empty;

        /// <summary>
        /// 订单商品列表
        /// </summary>
        public virtual List<UserOrderItem> UserOrderItemList { get; set; }
    }
}
