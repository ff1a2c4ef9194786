namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据帮助基类：公共设置
    /// </summary>
    public abstract class MyDataHelperAbstract
    {
        /// <summary>
        /// 字符列是否使用 Unicode
        /// </summary>
        public static bool IsUnicode = true;

        /// <summary>
        /// 限长文本列的默认值
        /// </summary>
        public static readonly ColumnDefault ColumnType_LimitText = new ColumnDefault("''");
        /// <summary>
        /// 长文本列的默认值
        /// </summary>
        public static readonly ColumnDefault ColumnType_LongText = new ColumnDefault("''");
        /// <summary>
        /// 时间列的默认值（当前时间）
        /// </summary>
        public static readonly ColumnDefault ColumnType_DateTime = new ColumnDefault("(strftime('%Y-%m-%d %H:%M:%f', 'now', '+8 hours'))");

        /// <summary>
        /// 写入上下文
        /// </summary>
        public static WriteDataContext WriteContext { get; } = new WriteDataContext();
        /// <summary>
        /// 读取上下文
        /// </summary>
        public static ReadDataContext ReadContext { get; } = new ReadDataContext();
    }
}
