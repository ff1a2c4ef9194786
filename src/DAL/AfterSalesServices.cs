/*
 * Defines how after-sales records are stored and gives static helpers to create, change, delete
 * and fetch them. ModelCreating maps the entity to the table from TableName and sets the key,
 * column rules and indexes on UserID and UserOrderID. No relationships are declared here. The
 * history entity links back to this one and is cascade-deleted with it. One Update overload writes
 * a record and then appends a history entry.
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
    /// 售后服务
    /// 提供业务信息的基本操作
    /// </summary>   
    public class AfterSalesServices : MySystemDataServiceBase<Models.AfterSales>
    {
        /// <summary>
        /// 返回表名称
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // The table is resolved from the simple type name "AfterSales", so a class rename
            // changes the lookup key.
            return ChannelTypeManager.GetTable(typeof(Models.AfterSales).Name); ;
        }
        /// <summary>
        /// 设计字段
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Every Property chain below configures the same entity type. A new column therefore
            // needs a chain here and a matching AddProperty entry in GetDataColumn.
            builder.Entity<Models.AfterSales>().ToTable(TableName());
            //主键
            builder.Entity<Models.AfterSales>().HasKey(m => m.ID);

            builder.Entity<Models.AfterSales>().Property(m => m.ID)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired();

            builder.Entity<Models.AfterSales>().Property(m => m.UserID)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(0);

            // UserID and UserOrderID are plain required columns with default 0. They are indexed
            // at the end of this method, but no foreign key is declared for them.
            builder.Entity<Models.AfterSales>().Property(m => m.UserOrderID)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(0);

            builder.Entity<Models.AfterSales>().Property(m => m.Title)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasMaxLength(200)
                   .HasDefaultValue(ColumnType_LimitText);

            // All image data for one record must fit in this single string of at most 1000
            // characters, next to the 200-character Title above.
            builder.Entity<Models.AfterSales>().Property(m => m.Images)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasMaxLength(1000)
                   .HasDefaultValue(ColumnType_LimitText);

            builder.Entity<Models.AfterSales>().Property(m => m.Content)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(ColumnType_LongText);

            // Status is stored through HasEnumColumnType, and new records start in
            // AfterSalesStatus.已创建.
            builder.Entity<Models.AfterSales>().Property(m => m.Status)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasEnumColumnType()
                   .HasDefaultValue(AfterSalesStatus.已创建);

            // IsUserLastReport defaults to false. LastTime and LastIp below are required columns,
            // so they must be set on insert along with AddTime and AddIp.
            builder.Entity<Models.AfterSales>().Property(m => m.IsUserLastReport)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(false);

            builder.Entity<Models.AfterSales>().Property(m => m.AddTime)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(ColumnType_DateTime);

            // A 50-character limit covers the 45-character maximum of a textual IPv6 address.
            builder.Entity<Models.AfterSales>().Property(m => m.AddIp)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasMaxLength(50)
                   .HasDefaultValue(ColumnType_LimitText);

            builder.Entity<Models.AfterSales>().Property(m => m.LastTime)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasDefaultValue(ColumnType_DateTime);

            builder.Entity<Models.AfterSales>().Property(m => m.LastIp)
                   .IsUnicode(MyDataHelperAbstract.IsUnicode)
                   .IsRequired()
                   .HasMaxLength(50)
                   .HasDefaultValue(ColumnType_LimitText);

            //索引
            builder.Entity<Models.AfterSales>().HasIndex(m => m.UserID);
            // Both indexes serve lookups of a user's records and of the records for a given order.
            builder.Entity<Models.AfterSales>().HasIndex(m => m.UserOrderID);
        }

        /// <summary>
        /// 展示所有子字段
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // The innermost call runs first and adds ID, the only property passed true. The eleven
            // outer calls each add one more property to the dictionary returned by the call inside
            // them, giving twelve entries.
            return
                PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(
                    PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(PropertyHelper.AddProperty<Models.AfterSales>(new Dictionary<string, bool>(),
                    m => m.ID, true), m => m.UserID, false), m => m.UserOrderID, false), m => m.Title, false), m => m.Images, false), m => m.Content, false), m => m.Status, false),
                m => m.IsUserLastReport, false), m => m.AddTime, false), m => m.AddIp, false), m => m.LastTime, false), m => m.LastIp, false);
        }

        /// <summary>
        /// 插入AfterSales信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns>插入成功返回自增键，插入失败返回-1</returns>
        public static long Insert(Models.AfterSales model)
        {
            // On success the method returns whatever ID the model holds after InsertEntity. A
            // result of -1 signals failure and must not be used as a key.
            if (WriteContext.InsertEntity<Models.AfterSales>(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 批量插入AfterSales
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool InsertList(IList<Models.AfterSales> list)
        {
            return WriteContext.InsertListEntity<Models.AfterSales>(list);
        }

        /// <summary>
        /// 更新AfterSales
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(Models.AfterSales model)
        {
            // This single-entity update writes no history row; use the two-argument overload when
            // a history entry must go with it.
            return WriteContext.UpdateEntity<Models.AfterSales>(model);
        }

        /// <summary>
        /// 更新AfterSales
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(Models.AfterSales model,AfterSalesHistory history)
        {
            // The && operator skips the history insert if the update returns false. Either failure
            // gives false, so the caller cannot tell which write failed. The two writes are
            // separate WriteContext calls.
            return WriteContext.UpdateEntity<Models.AfterSales>(model) && WriteContext.InsertEntity<Models.AfterSalesHistory>(history);
        }

        /// <summary>
        /// 批量更新AfterSales
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool UpdateList(IList<Models.AfterSales> list)
        {
            // The single boolean comes from WriteContext for the whole list.
            return WriteContext.UpdateListEntity<Models.AfterSales>(list);
        }

        /// <summary>
        /// 根据ID删除AfterSales
        /// </summary>
        /// <param name="id">参数类型为：long</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deleting by predicate also removes this record's AfterSalesHistory rows, because
            // that mapping cascades on delete.
            return WriteContext.DeleteEntity<Models.AfterSales>(model => model.ID == id);
        }

        /// <summary>
        /// 根据ID批量删除AfterSales
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // idlist is captured and checked with Contains against each row's ID, so every listed
            // record and its history rows are targeted.
            return WriteContext.DeleteEntity<Models.AfterSales>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 根据ID获取AfterSales
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static Models.AfterSales GetModelbyId(long Id)
        {
            // ID is the declared key, so at most one row matches. The 1, the ID ordering and false
            // are passed unchanged to the base GetAllList.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null result and an empty list are both treated as not found, and the method
            // returns null.
            if (null != list && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
