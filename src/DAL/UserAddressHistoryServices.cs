/*
 * Reads and writes UserAddressHistory rows through a generic data-service base class.
 * ModelCreating maps the entity to a table named by ChannelTypeManager and sets each column's
 * rules. GetDataColumn builds a map of property flags in which only ID is marked true. The static
 * insert, update and delete methods hand their work to the inherited WriteContext and pass its
 * result back. GetModelbyId reads through the inherited GetAllList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Lanravia.Models;
using System.Data.Entity;
using Lanravia.MySystemData;
namespace Lanravia.DAL
{
   public class UserAddressHistoryServices:Lanravia.MySystemData.MySystemDataServiceBase<UserAddressHistory>
   {
		#region 0、表名
        /// <summary>
        ///  表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // The entity's class name, "UserAddressHistory", is passed to
            // ChannelTypeManager.GetTable, so ModelCreating and any other caller resolve the table
            // through the same lookup.
            return ChannelTypeManager.GetTable(typeof(UserAddressHistory).Name);
        }
        #endregion

        #region 1、创建模型
        /// <summary>
        /// 创建模型
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Mapping to TableName() keeps the entity bound to whatever table GetTable returns,
            // and ID is set as the primary key before the columns are configured.
            builder.Entity<UserAddressHistory>().ToTable(TableName());
            builder.Entity<UserAddressHistory>().HasKey(m => m.ID);

			// Every column takes its Unicode setting from the inherited IsUnicode and is marked
			// required; ID alone gets no default value.
			builder.Entity<UserAddressHistory>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
			// Numeric and boolean columns get defaults of 0 or false, so a required column still
			// has a value when none is supplied.
			builder.Entity<UserAddressHistory>().Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
			builder.Entity<UserAddressHistory>().Property(m => m.IsEdit).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
			builder.Entity<UserAddressHistory>().Property(m => m.IsDefault).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
			// Each text column gets a length limit and the inherited ColumnType_LimitText default.
			// The limits are 50 for names, city and AddIp, 1000 for StreetAddress, 10 for ZipCode,
			// and 20 for PhoneCode and Phone.
			builder.Entity<UserAddressHistory>().Property(m => m.AsName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.FirstName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.LastName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.StreetAddress).IsUnicode(IsUnicode).IsRequired().HasMaxLength(1000).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.CountryID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
			builder.Entity<UserAddressHistory>().Property(m => m.ProvinceID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
			builder.Entity<UserAddressHistory>().Property(m => m.City).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.ZipCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.PhoneCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
			builder.Entity<UserAddressHistory>().Property(m => m.Phone).IsUnicode(IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
			// AddTime is the only column whose default is ColumnType_DateTime.
			builder.Entity<UserAddressHistory>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
			builder.Entity<UserAddressHistory>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }
        #endregion

        #region 2、获取列信息
        /// <summary>
        /// 获取列信息
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // The innermost call starts from an empty dictionary with ID passed as true. Each
            // outer call wraps the previous result and adds one more property, passed as false. A
            // new column must be wrapped in here and also mapped in ModelCreating, or the two
            // lists drift apart.
            return PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(
				    PropertyHelper.AddProperty<UserAddressHistory>(new Dictionary<string, bool>(), m => m.ID, true),m => m.UserID, false),m => m.IsEdit, false),m => m.IsDefault, false),m => m.AsName, false),m => m.FirstName, false),m => m.LastName, false),m => m.StreetAddress, false),m => m.CountryID, false),m => m.ProvinceID, false),m => m.City, false),m => m.ZipCode, false),m => m.PhoneCode, false),m => m.Phone, false),m => m.AddTime, false),m => m.AddIp, false);
        }
        #endregion

		#region 3、UserAddressHistory实体数据库添加操作
        /// <summary>
        /// UserAddressHistory添加一行数据
        /// </summary>
        /// <param name="model">数据实体</param>
        /// <returns>当前主键ID</returns>
        public static long Insert(UserAddressHistory model)
        {
            // After InsertEntity reports success, the method returns whatever ID the model then
            // holds.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            else
            {
                // A failed insert returns -1 rather than throwing, so callers must test for -1
                // before using the value as a key.
                return -1;
            }
        }
        /// <summary>
        /// UserAddressHistory添加List操作
        /// </summary>
        /// <param name="list">数据实体</param>
        /// <returns></returns>
        public static bool InsertList(IList<UserAddressHistory> list)
        {
               // Only a single success flag comes back for the whole list; no per-row IDs are
               // returned.
               return WriteContext.InsertListEntity(list);
        }
        #endregion

        #region 4、UserAddressHistory实体数据库更新操作
        /// <summary>
        /// UserAddressHistory更新一行数据
        /// </summary>
        /// <param name="model">数据实体</param>
        /// <returns>是否成功</returns>
        public static bool Update(UserAddressHistory model)
        {
            // The result is WriteContext's success flag for this one entity.
            return WriteContext.UpdateEntity(model);
        }
        /// <summary>
        /// UserAddressHistory更新List操作
        /// </summary>
        /// <param name="list">数据实体</param>
        /// <returns></returns>
        public static bool UpdateList(IList<UserAddressHistory> list)
        {
               return WriteContext.UpdateListEntity(list);
        }
        #endregion

        #region 5、UserAddressHistory实体数据库删除操作
        /// <summary>
        /// 按主键删除一行数据
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // The delete goes through a predicate on ID rather than a loaded entity, so the row
            // does not have to be read first.
            return WriteContext.DeleteEntity<UserAddressHistory>(model => model.ID == id);
        }
        /// <summary>
        /// UserAddressHistory批量删除操作
        /// </summary>
        /// <param name="idlist">数据主键</param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
               // A single call removes every row whose ID appears in idlist, using Contains inside
               // the predicate.
               return WriteContext.DeleteEntity<UserAddressHistory>(model => idlist.Contains(model.ID));
        }
        #endregion

        #region 6、UserAddressHistory实体查询操作
        /// <summary>
        /// 根据ID检索数据
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static Lanravia.Models.UserAddressHistory GetModelbyId(long Id)
        {
            // The filter matches exactly one ID and orders by ID, so the first element of the
            // result is the requested row.
            var list = GetAllList(1, model => model.ID == Id,model => model.ID, false);
            // A null or empty result becomes null, so callers must null-check the returned model.
            if (list != null && list.Count > 0) { return list[0]; }
            return null;
        }
        #endregion
    }
}
