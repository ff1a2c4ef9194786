/*
 * Copies an after-sales history model entry into a serializable DTO, casting its sender and type
 * enums to ints and formatting its add time as a string. MediaList is derived from Content rather
 * than stored: for entries whose type is not text, Content is read as a comma-separated list of
 * media items.
 */
using Lanravia.Enum;
using Lanravia.Extend;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Lanravia.DTO
{
    /// <summary>
    /// 售后历史扩展类
    /// </summary>
    [Serializable]
    public class AfterSalesHistory
    {
        public AfterSalesHistory()
        {
        }

        public AfterSalesHistory(Models.AfterSalesHistory afterSalesHistory)
        {
            this.ID = afterSalesHistory.ID;
            this.SendFrom = (int)afterSalesHistory.SendFrom;
            this.UserAdminID = afterSalesHistory.UserAdminID;
            this.AfterSalesType = (int)afterSalesHistory.AfterSalesType;
            this.Content = afterSalesHistory.Content;
            this.IsRead = afterSalesHistory.IsRead;
            this.AddTime = afterSalesHistory.AddTime.Lanravia_FormatTimeWithTimeZone();
            this.AddIp = afterSalesHistory.AddIp;
        }
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 谁发
        /// </summary>
        public int SendFrom { get; set; }

        public long UserAdminID { get; set; }

        public int AfterSalesType { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// The conversion constructor does not fill Name or Avatar, so they keep their empty
        /// defaults unless set afterwards.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        public string Avatar { get; set; } = string.Empty;

        public string Content { get; set; } = string.Empty;

        public string AddTime { get; set; } = string.Empty;

        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 媒体列表
        /// </summary>
        public IList<string> MediaList
        {
            get
            {
                // For a non-text entry, Content "a.jpg,,b.jpg" yields ["a.jpg","b.jpg"] because
                // blank or whitespace pieces are dropped. A null Content yields an empty list, and
                // a text entry yields null.
                return this.AfterSalesType != (int)Lanravia.Enum.AfterSalesType.Text
                       ? (this.Content ?? "").Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).ToList()
                       : null;
            }
        }

        public string ErrorTips { get; set; } = string.Empty;
    }
}
