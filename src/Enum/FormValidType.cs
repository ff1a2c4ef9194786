namespace Lanravia.Enum
{
    /// <summary>
    /// 表单输入验证类型（配合最小值/最大值使用）
    /// 各处代码写法不一，按验证方式归类，每类一个值，其余写法为别名（同值）。
    /// </summary>
    public enum FormValidType
    {
        /// <summary>
        /// 默认：不限类型，按最小/最大字符长度验证
        /// </summary>
        None = 0,
        /// <summary>
        /// 默认（别名）
        /// </summary>
        Default = None,
        /// <summary>
        /// 默认（别名）
        /// </summary>
        Null = None,
        /// <summary>
        /// 默认（别名）
        /// </summary>
        InputValidator = None,

        /// <summary>
        /// 字符串：按最小/最大字符长度验证
        /// </summary>
        String = 1,
        /// <summary>
        /// 字符长度范围（别名）
        /// </summary>
        Length = String,
        /// <summary>
        /// 字符长度范围（别名）
        /// </summary>
        StrLengthRange = String,
        /// <summary>
        /// 字符长度范围（别名）
        /// </summary>
        字符长度范围 = String,

        /// <summary>
        /// 整数：必须为整数且在最小/最大值之间
        /// </summary>
        Int = 2,
        /// <summary>
        /// 整数范围（别名）
        /// </summary>
        Number = Int,

        /// <summary>
        /// 数值：可含小数，且在最小/最大值之间
        /// </summary>
        Decimal = 3,
        /// <summary>
        /// 金额（别名）
        /// </summary>
        Money = Decimal,
        /// <summary>
        /// 数值范围（别名）
        /// </summary>
        Num = Decimal,
        /// <summary>
        /// 数值范围（别名）
        /// </summary>
        NumberRange = Decimal,
    }
}
