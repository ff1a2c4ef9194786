namespace Lanravia
{
    /// <summary>
    /// 字符串帮助
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 截取为最多 length 个字符（null 返回空字符串）
        /// </summary>
        public static string GetLength2(string str, int length)
        {
            if (str == null) return string.Empty;
            if (length < 0) length = 0;
            return str.Length > length ? str.Substring(0, length) : str;
        }
    }
}
