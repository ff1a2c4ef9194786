using Lanravia.Enum;
using System.Collections.Generic;

namespace Lanravia.Data
{
    /// <summary>
    /// 一条待执行的语句（由写入上下文的 GetInsert / GetUpdate / GetDelete 生成，ExecuteNonQuery 在一个事务中执行）
    /// </summary>
    public class DataExeHelper
    {
        /// <summary>
        /// SQL 语句
        /// </summary>
        public string Sql { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public Dictionary<string, object> Params { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// 影响行数要求：-1 不检查，否则影响行数不大于该值时整个事务回滚
        /// </summary>
        public long Expect { get; set; } = -1;
        /// <summary>
        /// 插入语句生成主键的占位符（后续语句中同名且为 0 的列取该主键）
        /// </summary>
        public string Placeholder { get; set; }
        /// <summary>
        /// 插入语句：列名与参数名
        /// </summary>
        public List<KeyValuePair<string, string>> InsertColumns { get; set; }
        /// <summary>
        /// 生成语句时发现的错误（如字符串超长），执行时整批失败
        /// </summary>
        public string Error { get; set; }
    }

    /// <summary>
    /// 更新列
    /// </summary>
    public class DataExeUpdateParam
    {
        public DataExeUpdateParam(string column, DataFieldParamAs paramAs, object value)
        {
            Column = column; ParamAs = paramAs; Value = value;
        }
        public string Column { get; }
        /// <summary>
        /// 值的类型：SQL_ASIS 原样写入 SQL 表达式，其他按参数绑定
        /// </summary>
        public DataFieldParamAs ParamAs { get; }
        public object Value { get; }
    }

    /// <summary>
    /// 条件列
    /// </summary>
    public class DataExeWhereParam
    {
        public DataExeWhereParam(string column, object value) : this(column, DataFieldCompareType.Equal, DataFieldParamAs.Default, value) { }
        public DataExeWhereParam(string column, DataFieldCompareType compareType, DataFieldParamAs paramAs, object value)
        {
            Column = column; CompareType = compareType; ParamAs = paramAs; Value = value;
        }
        public string Column { get; }
        public DataFieldCompareType CompareType { get; }
        public DataFieldParamAs ParamAs { get; }
        public object Value { get; }
    }
}
