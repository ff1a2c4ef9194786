using System;

namespace Lanravia
{
    /// <summary>
    /// 商城设置
    /// </summary>
    [Serializable]
    public class ShopConfig : IModels
    {
        /// <summary>
        /// Explicit backing field for ID. The property only reads and writes this field, with no
        /// checks. Because the class is Serializable, field-based serializers record this member as
        /// _ID rather than a compiler-generated backing-field name, so renaming it breaks reading
        /// data written before the rename. It holds 0 until an ID is assigned.
        /// </summary>
        private long _ID;

        /// <summary>
        /// 一维
        /// If a property is name '[type]ID' or 'ID' it will be EF PK by convention.
        /// </summary>
        public long ID { get => this._ID; set => this._ID = value; }

        /// <summary>
        /// 商城最大项目数，-1表示无限
        /// </summary>
        public long MaxShopNumber { get; set; }

        /// <summary>
        /// 管理员收用户权限，0表示无限
        /// </summary>
        public int MaxAddress { get; set; }

        /// <summary>
        /// 是否必须登陆后购买，否则游客购买需联系客户填写物流信息
        /// </summary>
        public bool IsLoginBuy { get; set; }

        /// <summary>
        /// 是否启用发票
        /// </summary>
        public bool IsBill { get; set; }

        /// <summary>
        /// 是否发票必需要有物流信息
        /// </summary>
        public bool IsBillMustWithShip { get; set; }

        /// <summary>
        /// 自动交易关闭时间
        /// </summary>
        public long AutoClose { get; set; }

        /// <summary>
        /// 自动交易收货时间
        /// </summary>
        public long AutoReceiptDay { get; set; }

        /// <summary>
        /// 是否启用订单评价
        /// </summary>
        public bool IsRate { get; set; }

        /// <summary>
        /// 订单评价的图片个数
        /// </summary>
        public long RateImageCount { get; set; }

        /// <summary>
        /// 交易成功多少天能启用评价功能
        /// </summary>
        public long RateDay { get; set; }

        /// <summary>
        /// 交易成功多少天不能进入售后流程
        /// </summary>
        public long AutoAfterSale { get; set; }

        /// <summary>
        /// 购物页顶部提示
        /// </summary>
        public string TopTips { get; set; } = String.Empty;

        /// <summary>
        /// 币的符号
        /// </summary>
        public string CurrencySymbol { get; set; } = String.Empty;

        /// <summary>
        /// 已付款流程提示
        /// </summary>
        public string Payment { get; set; } = String.Empty;

        /// <summary>
        /// 发货和退换说明
        /// </summary>
        public string ShippingAndReturns { get; set; } = String.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加Ip
        /// </summary>
        public string AddIp { get; set; } = String.Empty;

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后修改Ip
        /// </summary>
        public string LastIp { get; set; } = String.Empty;
    }
}
