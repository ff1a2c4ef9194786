using System;
using System.Collections.Generic;

namespace Lanravia.DTO
{
    /// <summary>
    /// emoji表情分组
    /// </summary>
    [Serializable]
    public class EmojiCategories
    {
        /// <summary>
        /// Emojis has no initialiser, so a new instance holds a null list.
        /// </summary>
        public EmojiCategories()
        {
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 表情列表
        /// </summary>
        public List<string> Emojis { get; set; }
    }
}
