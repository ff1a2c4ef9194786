namespace Lanravia.Enum
{
    /// <summary>
    /// 订单状态
    /// </summary>
    public enum UserOrderStatus
    {
        /// <summary>
        /// 待支付
        /// </summary>
        待支付 = 0,
        /// <summary>
        /// 待发货（已支付）
        /// </summary>
        待发货 = 1,
        /// <summary>
        /// 待收货（已发货）
        /// </summary>
        待收货 = 2,
        /// <summary>
        /// 已完成
        /// </summary>
        已完成 = 3,
        /// <summary>
        /// 已取消（用户取消）
        /// </summary>
        已取消 = 4,
        /// <summary>
        /// 已关闭（超时或管理员关闭）
        /// </summary>
        已关闭 = 5,
    }

    /// <summary>
    /// 订单记录的操作者类型
    /// </summary>
    public enum UserOrderLogType
    {
        /// <summary>
        /// 系统
        /// </summary>
        系统 = 0,
        /// <summary>
        /// 管理员
        /// </summary>
        管理员 = 1,
        /// <summary>
        /// 用户
        /// </summary>
        用户 = 2,
    }

    /// <summary>
    /// 订单记录的操作
    /// </summary>
    public enum UserOrderHistoryAction
    {
        /// <summary>
        /// 创建订单
        /// </summary>
        创建订单 = 0,
        /// <summary>
        /// 预生成支付
        /// </summary>
        预生成支付 = 1,
        /// <summary>
        /// 支付成功
        /// </summary>
        支付成功 = 2,
        /// <summary>
        /// 取消订单
        /// </summary>
        取消订单 = 3,
        /// <summary>
        /// 超时关闭
        /// </summary>
        超时关闭 = 4,
        /// <summary>
        /// 关闭订单
        /// </summary>
        关闭订单 = 5,
        /// <summary>
        /// 发货
        /// </summary>
        发货 = 6,
        /// <summary>
        /// 延长收货
        /// </summary>
        延长收货 = 7,
        /// <summary>
        /// 买家确认收货
        /// </summary>
        买家确认 = 8,
        /// <summary>
        /// 确认收货（超时自动或管理员）
        /// </summary>
        确认收货 = 9,
        /// <summary>
        /// 评价订单
        /// </summary>
        评价订单 = 10,
        /// <summary>
        /// 申请退款
        /// </summary>
        申请退款 = 11,
        /// <summary>
        /// 退款成功
        /// </summary>
        退款成功 = 12,
    }

    /// <summary>
    /// 退款理由
    /// </summary>
    public enum PayRefundReason
    {
        /// <summary>
        /// 重复支付（同一订单的另一笔支付）
        /// </summary>
        重复支付 = 1,
    }

    /// <summary>
    /// 购物车/订单商品状态
    /// 购物车与下单两处写法不同，同义名称为别名（同值）。
    /// </summary>
    public enum ShopCartStatus
    {
        /// <summary>
        /// 正常（有货）
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 正常（别名）
        /// </summary>
        Have = Normal,
        /// <summary>
        /// 已下架（商品或规格不存在/已禁用）
        /// </summary>
        Off = 1,
        /// <summary>
        /// 已下架（别名）
        /// </summary>
        Trash = Off,
        /// <summary>
        /// 库存不足
        /// </summary>
        OutStock = 2,
        /// <summary>
        /// 库存不足（别名）
        /// </summary>
        Empty = OutStock,
    }

    /// <summary>
    /// 运费计费方式
    /// </summary>
    public enum ShipTemplateType
    {
        /// <summary>
        /// 按件数
        /// </summary>
        Number = 0,
        /// <summary>
        /// 按重量
        /// </summary>
        Weight = 1,
    }

    /// <summary>
    /// 不在预设配送区域时的处理
    /// </summary>
    public enum NoShipPriceType
    {
        /// <summary>
        /// 不发货
        /// </summary>
        NotShip = 0,
        /// <summary>
        /// 按默认运费发货
        /// </summary>
        Ship = 1,
    }

    /// <summary>
    /// 售后状态
    /// </summary>
    public enum AfterSalesStatus
    {
        /// <summary>
        /// 已创建
        /// </summary>
        已创建 = 0,
        /// <summary>
        /// 处理中
        /// </summary>
        处理中 = 1,
        /// <summary>
        /// 已完成
        /// </summary>
        已完成 = 2,
    }

    /// <summary>
    /// 售后记录内容类型（0 为文字，其余为媒体，内容为逗号分隔的地址）
    /// </summary>
    public enum AfterSalesType
    {
        /// <summary>
        /// 文字
        /// </summary>
        Text = 0,
        /// <summary>
        /// 问题描述（文字，别名）
        /// </summary>
        问题描述 = Text,
        /// <summary>
        /// 图片
        /// </summary>
        Image = 1,
        /// <summary>
        /// 凭证信息（图片，别名）
        /// </summary>
        凭证信息 = Image,
        /// <summary>
        /// 视频
        /// </summary>
        Video = 2,
    }

    /// <summary>
    /// 售后记录的发送方
    /// </summary>
    public enum SendFrom
    {
        /// <summary>
        /// 用户
        /// </summary>
        用户 = 0,
        /// <summary>
        /// 管理员
        /// </summary>
        管理员 = 1,
        /// <summary>
        /// 系统
        /// </summary>
        系统 = 2,
    }
}
