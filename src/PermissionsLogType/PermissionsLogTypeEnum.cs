namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 售后日志类型
    /// </summary>
    public enum AfterSalesLogType { AfterSalesList }
    /// <summary>
    /// 售后记录日志类型
    /// </summary>
    public enum AfterSalesHistoryLogType { AfterSalesHistoryList }
    /// <summary>
    /// 商品日志类型
    /// </summary>
    public enum ProductLogType { ProductList }
    /// <summary>
    /// 商品配置日志类型
    /// </summary>
    public enum ProductConfigLogType { ProductConfig }
    /// <summary>
    /// 商品SKU日志类型
    /// </summary>
    public enum ProductSkuLogType { ProductSkuList }
    /// <summary>
    /// 购物车日志类型
    /// </summary>
    public enum ShopCartLogType { ShopCartList }
    /// <summary>
    /// 商城配置日志类型
    /// </summary>
    public enum ShopConfigLogType { ShopConfig }
    /// <summary>
    /// 收货地址日志类型
    /// </summary>
    public enum UserAddressLogType { UserAddressList }
    /// <summary>
    /// 收货地址记录日志类型
    /// </summary>
    public enum UserAddressHistoryLogType { UserAddressHistoryList }
    /// <summary>
    /// 收货地址配置日志类型
    /// </summary>
    public enum UserAddressConfigLogType { UserAddressConfig }
    /// <summary>
    /// 订单日志类型
    /// </summary>
    public enum UserOrderLogType { UserOrderList }
    /// <summary>
    /// 订单记录日志类型
    /// </summary>
    public enum UserOrderHistoryLogLogType { UserOrderHistoryLogList }
    /// <summary>
    /// 配送区域模板日志类型
    /// </summary>
    public enum ShipAreaTemplateLogType { ShipAreaTemplateList }
    /// <summary>
    /// 运费模板日志类型
    /// </summary>
    public enum ShipTemplateLogType { ShipTemplate }
}
