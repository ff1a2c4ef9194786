/*
 * Maps the UserOrderHistoryLog entity to its table and exposes static insert, update, delete and
 * lookup calls for it. ModelCreating configures the schema through the Entity Framework model
 * builder and takes the table name from TableName. The write methods pass straight through to
 * WriteContext and report its boolean result. GetModelbyId reads through GetAllList. GetDataColumn
 * builds a map over the same fourteen properties that ModelCreating configures.
 */
namespace Lanravia.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Configuration;
    using System.Linq.Expressions;
    using Lanravia;
    using Lanravia.Enum;
    using Lanravia.Models;
    using Lanravia.MySystemData;

    public class UserOrderHistoryLogServices : MySystemDataServiceBase<UserOrderHistoryLog>
    {
        public static string TableName()
        {
            // The table name is resolved at runtime from the entity's type name, so the mapping
            // and any caller of TableName get the same table without hard-coding it.
            return ChannelTypeManager.GetTable(typeof(UserOrderHistoryLog).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
	        // Every property below is marked required and given a default. String columns are
	        // capped at 200 characters, except AddIp at 50 and Comment, which takes the long-text
	        // default with no length cap.
	        builder.Entity<UserOrderHistoryLog>().ToTable(TableName());
		    // ID is the primary key, and the by-ID delete and lookup methods below filter on it.
		    builder.Entity<UserOrderHistoryLog>().HasKey(m => m.ID);
			builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.ID).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired();

		    builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.UserOrderID).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasDefaultValue(0);
			builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.ExecuteUserID).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasDefaultValue(0);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.UserName).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasMaxLength(200).
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_LimitText);
			// Both enum properties are stored through HasEnumColumnType and default to an enum
			// member rather than to a number.
			builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.UserOrderLogType).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasEnumColumnType().HasDefaultValue(UserOrderLogType.系统);
			builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.UserAction).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasEnumColumnType().HasDefaultValue(UserOrderHistoryAction.创建订单);
			builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.ConfigID).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasDefaultValue(0);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.ConfigName).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasMaxLength(200).
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_LimitText);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.TradeNo).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasMaxLength(200).
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_LimitText);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.RefundTradeNo).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasMaxLength(200).
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_LimitText);
			builder.Entity<UserOrderHistoryLog>().
				Property(m=>m.Price).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasDefaultValue(0);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.Comment).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_LongText);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.AddTime).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_DateTime);
			builder.Entity<UserOrderHistoryLog>().
				Property(m => m.AddIp).
				IsUnicode(MyDataHelperAbstract.IsUnicode).
				IsRequired().HasMaxLength(50).
				HasDefaultValue(MySystemDataServiceBase<UserOrderHistoryLog>.ColumnType_LimitText);

			// These indexes back lookups by order, by action and by trade number; ID needs no
			// index here because it is already the key.
			builder.Entity<UserOrderHistoryLog>().HasIndex(m => m.UserOrderID);
			builder.Entity<UserOrderHistoryLog>().HasIndex(m=>m.UserAction);
			builder.Entity<UserOrderHistoryLog>().HasIndex(m=>m.TradeNo);

	}

	    public static Dictionary<string,bool> GetDataColumn()
	    {
		     // Only ID is flagged true; the other thirteen properties are added with false, in a
		     // different order from ModelCreating but covering the same set.
		     return PropertyHelper.AddProperty<UserOrderHistoryLog>(new Dictionary<string, bool>(), m => m.ID, true)
		        .AddProperty(m => m.UserOrderLogType, false)
		        .AddProperty(m => m.UserOrderID, false)
		        .AddProperty(m => m.ExecuteUserID, false)
		        .AddProperty(m => m.UserName, false)
		        .AddProperty(m => m.UserAction, false)
		        .AddProperty(m => m.ConfigID, false)
		        .AddProperty(m => m.ConfigName, false)
		        .AddProperty(m => m.TradeNo, false)
		        .AddProperty(m => m.RefundTradeNo, false)
		        .AddProperty(m => m.Price, false)
		        .AddProperty(m => m.Comment, false)
		        .AddProperty(m => m.AddTime, false)
		        .AddProperty(m => m.AddIp, false)
;
	    }

	    public static long Insert(UserOrderHistoryLog model)
        {
            // On success this returns the model's ID as it stands after InsertEntity; -1 marks a
            // reported failure.
            if (WriteContext.InsertEntity<UserOrderHistoryLog>(model))
			{
                return model.ID;
            }
            return -1;
        }

        public static bool InsertList(IList<UserOrderHistoryLog> list)
        {
            // The whole list goes to WriteContext in one call, so the single bool covers the batch
            // as a whole and does not say which item failed.
            return WriteContext.InsertListEntity<UserOrderHistoryLog>(list);
        }

        public static bool Update(UserOrderHistoryLog model)
        {
	        return WriteContext.UpdateEntity<UserOrderHistoryLog>(model);
        }

		public static bool UpdateList(IList<UserOrderHistoryLog> list)
        {
            return WriteContext.UpdateListEntity<UserOrderHistoryLog>(list);
        }

		public static bool DeletebyId(long id)
		{
			// Deletion is by predicate on the key, so at most one row can match the given id.
			return WriteContext.DeleteEntity<UserOrderHistoryLog>(model => model.ID == id);
		}

		public static bool DeleteList(IList<long> idlist)
		{
			// The Contains predicate matches rows whose ID appears in idlist, so an empty list
			// matches no rows.
			return WriteContext.DeleteEntity<UserOrderHistoryLog>(model => idlist.Contains(model.ID));
		}

		public static UserOrderHistoryLog GetModelbyId(long Id)
		{
			// Passes 1 to GetAllList along with the ID filter and ID ordering; because ID is the
			// primary key, at most one row can match.
			var list = GetAllList(1, model => model.ID == Id,
				model => model.ID, false);

			// A null result and an empty list both lead to returning null, so callers cannot tell
			// these two cases apart.
			if (list != null && list.Count > 0)
			{
				return list[0];
			}
			return null;
		}
        
    }
}
