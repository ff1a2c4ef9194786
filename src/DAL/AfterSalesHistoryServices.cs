/*
 * Defines how after-sales history rows are stored and gives static helpers to write and read them.
 * ModelCreating overrides the base class hook and maps the entity to the table name from
 * TableName. It sets the key, the column rules and two indexes, and adds a required link to an
 * AfterSales row. The static helpers keep no state of their own. Writes go to WriteContext, and
 * the single-row read goes through the base GetAllList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Data.Entity;
using System.Web;
using Lanravia.Enum;
using System.Linq.Expressions;

namespace Lanravia.DAL
{
    /// <summary>
    /// 售后服务记录
    /// 提供业务信息的基本操作
    /// </summary>   
    public class AfterSalesHistoryServices : MySystemDataServiceBase<Models.AfterSalesHistory>
    {
        /// <summary>
        /// 返回表名称
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // The lookup key is the model type's simple name, so renaming the class changes which
            // table is resolved.
            return ChannelTypeManager.GetTable(typeof(Models.AfterSalesHistory).Name); ;
        }
        /// <summary>
        /// 设计字段
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Each statement below configures the same entity, so adding a column means adding its
            // own Property chain here and an entry in GetDataColumn.
            builder.Entity<Models.AfterSalesHistory>().ToTable(TableName());
            //主键
            builder.Entity<Models.AfterSalesHistory>().HasKey(m => m.ID);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.ID)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired();

            // AfterSalesID is required and is also the foreign key configured at the end of this
            // method, so a saved row must point at an existing AfterSales ID.
            builder.Entity<Models.AfterSalesHistory>().Property(m => m.AfterSalesID)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(0);

            // The enum is written through HasEnumColumnType, and new rows default to SendFrom.用户.
            builder.Entity<Models.AfterSalesHistory>().Property(m => m.SendFrom)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasEnumColumnType()
                   .HasDefaultValue(SendFrom.用户);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.UserAdminID)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(0);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.AfterSalesType)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasEnumColumnType()
                   .HasDefaultValue(AfterSalesType.Text);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.Content)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(ColumnType_LongText);

            // IsRead starts as false. ReadTime and ReadIp below are separate required columns, so
            // they need values even before a row is read.
            builder.Entity<Models.AfterSalesHistory>().Property(m => m.IsRead)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(false);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.AddTime)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(ColumnType_DateTime);

            // Fifty characters holds any textual IPv4 or IPv6 address; the longest IPv6 form is 45
            // characters.
            builder.Entity<Models.AfterSalesHistory>().Property(m => m.AddIp)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasMaxLength(50)
                   .HasDefaultValue(ColumnType_LimitText);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.ReadTime)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(ColumnType_DateTime);

            builder.Entity<Models.AfterSalesHistory>().Property(m => m.ReadIp)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasMaxLength(50)
                   .HasDefaultValue(ColumnType_LimitText);

            //索引
            builder.Entity<Models.AfterSalesHistory>().HasIndex(m => m.AfterSalesID);
            // The AfterSalesID index above and this UserAdminID index serve lookups by parent and
            // by admin. The relationship that follows uses WithMany() with no argument, so
            // AfterSales gets no collection property. WillCascadeOnDelete(true) makes deleting an
            // AfterSales row also delete its history rows.
            builder.Entity<Models.AfterSalesHistory>().HasIndex(m => m.UserAdminID);
            //参照
            builder.Entity<Models.AfterSalesHistory>().HasRequired(m => m.AfterSales).
                WithMany().HasForeignKey(x => x.AfterSalesID).
                WillCascadeOnDelete(true);
        }

        /// <summary>
        /// 展示所有子字段
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // The nested calls run from the innermost outward. ID is added first and is the only
            // entry passed true. Each outer call then adds one of the remaining ten properties to
            // the dictionary returned by the inner call, giving eleven in total.
            return
                PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(
                    PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(PropertyHelper.AddProperty<Models.AfterSalesHistory>(new Dictionary<string, bool>(), 
                    m => m.ID, true), m => m.AfterSalesID, false), m => m.SendFrom, false), m => m.UserAdminID, false), m => m.AfterSalesType, false), m => m.Content, false), m => m.IsRead, false),
                    m => m.AddTime, false), m => m.AddIp, false), m => m.ReadTime, false), m => m.ReadIp, false);
        }

        /// <summary>
        /// 插入AfterSalesHistory信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns>插入成功返回自增键，插入失败返回-1</returns>
        public static long Insert(Models.AfterSalesHistory model)
        {
            // The returned ID is read from the model object after InsertEntity reports success.
            // Callers must treat -1 as failure, not as a key.
            if (WriteContext.InsertEntity<Models.AfterSalesHistory>(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 批量插入AfterSalesHistory
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool InsertList(IList<Models.AfterSalesHistory> list)
        {
            // The result is WriteContext's own boolean for the whole list; it does not say which
            // element failed.
            return WriteContext.InsertListEntity<Models.AfterSalesHistory>(list);
        }

        /// <summary>
        /// 更新AfterSalesHistory
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(Models.AfterSalesHistory model)
        {
            return WriteContext.UpdateEntity<Models.AfterSalesHistory>(model);
        }

        /// <summary>
        /// 批量更新AfterSalesHistory
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool UpdateList(IList<Models.AfterSalesHistory> list)
        {
            return WriteContext.UpdateListEntity<Models.AfterSalesHistory>(list);
        }

        /// <summary>
        /// 根据ID删除AfterSalesHistory
        /// </summary>
        /// <param name="id">参数类型为：long</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // The delete is given as a predicate rather than a loaded entity, so the caller does
            // not fetch the row first.
            return WriteContext.DeleteEntity<Models.AfterSalesHistory>(model => model.ID == id);
        }

        /// <summary>
        /// 根据ID批量删除AfterSalesHistory
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // The predicate captures idlist, and Contains tests each row's ID against it; IDs with
            // no matching row are simply not matched.
            return WriteContext.DeleteEntity<Models.AfterSalesHistory>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 根据ID获取AfterSalesHistory
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static Models.AfterSalesHistory GetModelbyId(long Id)
        {
            // ID is the declared key, so this filter matches at most one row. The 1, the ordering
            // by ID and false go straight to the base GetAllList.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // Both a null list and an empty list mean no row was found, and the method returns
            // null.
            if (null != list && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
