namespace Lanravia.Enum
{
    /// <summary>
    /// 站点复制方式
    /// </summary>
    public enum WebType
    {
        /// <summary>
        /// 独立站点（不复制）
        /// </summary>
        none = 0,
        /// <summary>
        /// 共享站点（与被复制站点共用数据）
        /// </summary>
        copyshare = 2,
    }

    /// <summary>
    /// 会员日志类型
    /// </summary>
    public enum MemberUsersLogType
    {
        /// <summary>
        /// 修改基本资料
        /// </summary>
        BasicInfoEdit = 0,
    }
}
