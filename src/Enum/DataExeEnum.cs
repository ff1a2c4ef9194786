namespace Lanravia.Enum
{
    /// <summary>
    /// 多个条件的连接方式
    /// </summary>
    public enum DataExeCompare
    {
        /// <summary>
        /// 并且
        /// </summary>
        And = 0,
        /// <summary>
        /// 单一条件相等
        /// </summary>
        Equal = And,
        /// <summary>
        /// 或者
        /// </summary>
        Or = 1,
    }

    /// <summary>
    /// 条件列的比较方式
    /// </summary>
    public enum DataFieldCompareType
    {
        /// <summary>
        /// 等于
        /// </summary>
        Equal = 0,
        /// <summary>
        /// 可减少：列值减去条件值后不小于 0（即 列 &gt;= 值），用于扣减库存
        /// </summary>
        Less = 1,
    }

    /// <summary>
    /// 参数值的写入方式
    /// </summary>
    public enum DataFieldParamAs
    {
        /// <summary>
        /// 按参数绑定
        /// </summary>
        Default = 0,
        /// <summary>
        /// 按数字参数绑定
        /// </summary>
        NUMBER = 1,
        /// <summary>
        /// 原样写入 SQL 表达式
        /// </summary>
        SQL_ASIS = 2,
    }
}
