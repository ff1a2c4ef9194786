namespace Lanravia
{
    /// <summary>
    /// 多语言文本（本模块没有语言资源，返回默认文本）
    /// </summary>
    public static class LangHelper
    {
        /// <summary>
        /// 取语言文本
        /// </summary>
        /// <param name="lang">语言</param>
        /// <param name="command">模块</param>
        /// <param name="key">文本键</param>
        /// <param name="defaultText">默认文本</param>
        public static string GetLang(int lang, string command, string key, string defaultText)
        {
            return defaultText;
        }
    }
}
