namespace Lanravia.Enum
{
    /// <summary>
    /// 正则验证类型
    /// </summary>
    public enum RegexEnum
    {
        /// <summary>
        /// 不验证
        /// </summary>
        None = 0,
        /// <summary>
        /// 电子邮箱
        /// </summary>
        Email = 1,
    }

    /// <summary>
    /// 页面引用的资源类型（脚本/样式列表）
    /// </summary>
    public enum ScriptType
    {
        /// <summary>
        /// 脚本
        /// </summary>
        Js = 0,
        /// <summary>
        /// 样式表
        /// </summary>
        Css = 1,
    }

    /// <summary>
    /// 上传类型
    /// </summary>
    public enum UploadType
    {
        /// <summary>
        /// 文件
        /// </summary>
        File = 0,
    }
}
