using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 用户上传的文件
    /// </summary>
    public class UserFiles
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 文件地址
        /// </summary>
        public string FilePath { get; set; } = string.Empty;

        /// <summary>
        /// 是否临时文件（未被引用）
        /// </summary>
        public bool IsCache { get; set; }
    }
}
