/*
 * Flattens an after-sales model record into a serializable DTO. The status enum becomes an int,
 * the add time becomes a formatted string, and an optional list of history DTOs can be attached.
 */
using Lanravia.Enum;
using Lanravia.Extend;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Web;

namespace Lanravia.DTO
{
    /// <summary>
    /// 售后扩展类
    /// </summary>
    [Serializable]
    public class AfterSales
    {
        public AfterSales()
        {
        }

        public AfterSales(Models.AfterSales afterSales, IList<AfterSalesHistory> list = null)
        {
            this.ID = afterSales.ID;
            this.UserID = afterSales.UserID;
            this.UserOrderID = afterSales.UserOrderID;
            // Status is exposed as its numeric enum value, not as the enum type.
            this.Status = (int)afterSales.Status;
            this.Title = afterSales.Title;
            this.IsUserLastReport = afterSales.IsUserLastReport;
            // The time-zone formatting extension turns AddTime into display text, so consumers get
            // a string rather than a DateTime.
            this.AddTime = afterSales.AddTime.Lanravia_FormatTimeWithTimeZone();
            this.AddIp = afterSales.AddIp;
            // List stays null when the constructor is called without a history list.
            this.List = list;
        }

        public long ID { get; set; }


        public long UserID { get; set; }

        public long UserOrderID { get; set; }


        public int Status { get; set; }

        public string Title { get; set; } = string.Empty;

        public bool IsUserLastReport { get; set; } = true;

        public string AddTime { get; set; } = string.Empty;

        public string AddIp { get; set; } = string.Empty;

        public IList<AfterSalesHistory> List { get; set; }

    }
}
