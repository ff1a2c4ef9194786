/*
 * Maps the UserOrderItem model onto a table whose name is looked up at run time, and wraps the
 * basic insert, update, delete and lookup calls for it. ModelCreating and GetUpdateRate both get
 * the table through TableName, so they always target the same table. GetDataColumn and
 * GetUpdateRate build column dictionaries with the same AddProperty chain, with ID as the only
 * entry flagged true. Writes go through WriteContext, reads through GetAllList, and every member
 * except ModelCreating is static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.MySystemData;
using Lanravia.Data;
using Lanravia.Models;
using System.Data.Entity;
using Lanravia.Enum;
using System.Linq.Expressions;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
namespace Lanravia.DAL
{
    /// <summary>
    /// 用户订单-商品
    /// </summary>
    public class UserOrderItemServices : MySystemDataServiceBase<Lanravia.Models.UserOrderItem>
    {
        /// <summary>
        /// Passes the model's type name ("UserOrderItem") to ChannelTypeManager.GetTable. Any
        /// change to the name mapping moves both the entity mapping and the rating update command
        /// together.
        /// </summary>
        public static string TableName()
        {
            return Lanravia.ChannelTypeManager.GetTable(typeof(Lanravia.Models.UserOrderItem).Name);
        }

		/// <summary>
		/// Every column is marked required, so each one also gets a default value: 0 for numbers,
		/// false for flags, and the ColumnType_* values for text and dates. Keep each new
		/// property's required flag and default together with its entry in GetDataColumn.
		/// </summary>
		public override void ModelCreating(System.Data.Entity.DbModelBuilder builder)
		{
			 builder.Entity<Lanravia.Models.UserOrderItem>().ToTable(TableName());
             builder.Entity<Lanravia.Models.UserOrderItem>().HasKey(m => m.ID);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.UserOrderID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.ProductId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.ProductTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.Sku).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.value).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.image).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
             // Precision (10, 2) allows ten digits in total with two after the point, so the
             // largest value that fits is 99999999.99. marketPrice uses the same range.
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.price).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.marketPrice).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.number).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.IsRate).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.IsRateShow).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.ProductRate).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
             // RateImages and RateComment are the only text columns here with no HasMaxLength, and
             // they use the long-text default rather than the limited-text one.
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.RateImages).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.RateComment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.addTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.addIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.RateTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
             builder.Entity<Lanravia.Models.UserOrderItem>().Property(m => m.RateIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }
		/// <summary>
		/// 获取iSelectFields
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, bool> GetDataColumn()
		{
			// Lists all twenty mapped properties in mapping order. ID is the only one given true,
			// matching the flag GetUpdateRate puts on ID.
			return new Dictionary<string, bool>()
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.ID, true)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.UserOrderID)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.ProductId)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.ProductTitle)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.Sku)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.value)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.title)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.image)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.price)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.marketPrice)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.number)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.IsRate)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.IsRateShow)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.ProductRate)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateImages)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateComment)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.addTime)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.addIp)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateTime)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateIp)
			;
		}
		#region "Insert"
		/// <summary>
        /// 添加, 返回自增列 -1 失败
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static long Insert(Lanravia.Models.UserOrderItem model)
        {
            // On success, the method returns whatever ID the model holds after InsertEntity has
            // run. On failure it returns -1, so callers must check for -1 before using the value
            // as a key.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool InsertList(IList<Lanravia.Models.UserOrderItem> list)
        {
            // The whole list gets a single bool, so a false result does not tell the caller which
            // items failed.
            return WriteContext.InsertListEntity(list);
        }
		#endregion
		#region "Update"
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(Lanravia.Models.UserOrderItem model)
        {
            // Hands the full model to UpdateEntity; unlike GetUpdateRate, no subset of columns is
            // chosen here.
            return WriteContext.UpdateEntity(model);
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool UpdateList(IList<Lanravia.Models.UserOrderItem> list)
        {
            return WriteContext.UpdateListEntity(list);
        }
		/// <summary>
        /// 最终执行命令
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static DataExeHelper GetUpdateRate(Lanravia.Models.UserOrderItem model)
        {
            // Builds a DataExeHelper instead of running anything and returning success, so the
            // caller decides when the command runs. Only ID and the seven rating fields are
            // passed, so order data such as price, number or ProductTitle is not part of this
            // command. ID is flagged true, combined with DataExeCompare.And; the 0L and
            // empty-string arguments are passed as they stand.
            return WriteContext.GetUpdate(TableName(),model,new Dictionary<string, bool>()
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.ID, true)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.IsRate)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.IsRateShow)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.ProductRate)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateImages)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateComment)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateTime)
			.AddProperty<Lanravia.Models.UserOrderItem>(m => m.RateIp)
			,DataExeCompare.And, 0L, "");
        }
		#endregion
		#region "Delete"
		
        /// <summary>
        /// 根据主键删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deletes by a primary-key predicate, so at most one row matches. The result comes
            // straight from DeleteEntity.
            return WriteContext.DeleteEntity<Lanravia.Models.UserOrderItem>(model => model.ID == id);
        }
        public static bool DeleteList(IList<long> idlist)
        {
            // The predicate matches rows whose ID is in idlist, so an empty list matches no rows.
            // Duplicate ids in the list do not match a row twice.
            return WriteContext.DeleteEntity<Lanravia.Models.UserOrderItem>(model => idlist.Contains(model.ID));
        }
		#endregion
		#region "GetModelbyId"
        /// <summary>
        /// 根据id返回model
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static Lanravia.Models.UserOrderItem GetModelbyId(long Id)
        {
            // Filters on the key and orders by ID, passing 1 and false as the first and last
            // arguments. Because ID is the key, the list holds at most one row, and the method
            // returns it or null when the list is null or empty.
            IList<Lanravia.Models.UserOrderItem> list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
		#endregion
    }
}
