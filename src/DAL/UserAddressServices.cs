using Lanravia;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.MySystemData;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Configuration;

namespace Lanravia.DAL
{
    /// <summary>
    /// 业务数据表 明细表 [UserAddress] 数据层。
    /// </summary>
    public class UserAddressServices : MySystemDataServiceBase<UserAddress>
    {
        /// <summary>
        /// 获取表名。
        /// </summary>
        /// <returns>返回表名。</returns>
        public static string TableName()
        {
            // The entity's type name is the lookup key, so renaming the UserAddress class changes
            // which table this resolves to.
            return ChannelTypeManager.GetTable(typeof(UserAddress).Name);
        }


        /// <summary>
        /// 创建模型。
        /// </summary>
        /// <param name="builder">模型构造器。</param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // The physical table follows whatever TableName returns when the model is built. This
            // mapping also makes UserID a required link to User with cascade delete, so deleting a
            // user row removes that user's addresses too.
            builder.Entity<UserAddress>().ToTable(TableName());
            // ID is the single key column; Insert, DeletebyId, DeleteList and GetModelbyId all
            // identify rows by it.
            builder.Entity<UserAddress>().HasKey(m => m.ID);
            // 配置 我的地址 编辑器 字段 "ID"
            builder.Entity<UserAddress>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            // 配置 会员ID 编辑器 字段 "UserID"
            builder.Entity<UserAddress>().Property(m => m.UserID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // 配置 是否默认 编辑器 字段 "IsDefault"
            builder.Entity<UserAddress>().Property(m => m.IsDefault).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            // 配置 简称 编辑器 字段 "AsName"
            builder.Entity<UserAddress>().Property(m => m.AsName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // 配置 姓 编辑器 字段 "FirstName"
            builder.Entity<UserAddress>().Property(m => m.FirstName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // 配置 名 编辑器 字段 "LastName"
            builder.Entity<UserAddress>().Property(m => m.LastName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // 配置 街道地址 编辑器 字段 "StreetAddress"
            builder.Entity<UserAddress>().Property(m => m.StreetAddress).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(1000).HasDefaultValue(ColumnType_LimitText);
            // 配置 国家 编辑器 字段 "CountryID"
            builder.Entity<UserAddress>().Property(m => m.CountryID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // 配置 省/州/地区 编辑器 字段 "ProvinceID"
            builder.Entity<UserAddress>().Property(m => m.ProvinceID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // 配置 城市 编辑器 字段 "City"
            builder.Entity<UserAddress>().Property(m => m.City).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // 配置 邮政编号 编辑器 字段 "ZipCode"
            builder.Entity<UserAddress>().Property(m => m.ZipCode).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
            // 配置 手机号码区号 编辑器 字段 "PhoneCode"
            builder.Entity<UserAddress>().Property(m => m.PhoneCode).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
            // 配置 手机号码 编辑器 字段 "Phone"
            builder.Entity<UserAddress>().Property(m => m.Phone).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
            // 配置 添加时间 编辑器 字段 "AddTime"
            builder.Entity<UserAddress>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            // 配置 添加IP 编辑器 字段 "AddIp"
            builder.Entity<UserAddress>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // 配置 最后修改时间 编辑器 字段 "LastTime"
            builder.Entity<UserAddress>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            // 配置 最后修改IP 编辑器 字段 "LastIp"
            builder.Entity<UserAddress>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // 配置 外键 属性导航 "User"
            builder.Entity<UserAddress>().HasRequired(m => m.User).WithMany().HasForeignKey(x => x.UserID).WillCascadeOnDelete();
        }


        /// <summary>
        /// 获取数据列。
        /// </summary>
        /// <returns>返回数据列。</returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Only ID is flagged true; every other column is flagged false. Keys come from the
            // property expressions, so a property added to UserAddress gets no entry here until it
            // is added to this chain.
            return PropertyHelper.AddProperty<UserAddress>(new Dictionary<string, bool>(), m => m.ID, true)
                                 .AddProperty<UserAddress>(m => m.UserID, false)
                                 .AddProperty<UserAddress>(m => m.IsDefault, false)
                                 .AddProperty<UserAddress>(m => m.AsName, false)
                                 .AddProperty<UserAddress>(m => m.FirstName, false)
                                 .AddProperty<UserAddress>(m => m.LastName, false)
                                 .AddProperty<UserAddress>(m => m.StreetAddress, false)
                                 .AddProperty<UserAddress>(m => m.CountryID, false)
                                 .AddProperty<UserAddress>(m => m.ProvinceID, false)
                                 .AddProperty<UserAddress>(m => m.City, false)
                                 .AddProperty<UserAddress>(m => m.ZipCode, false)
                                 .AddProperty<UserAddress>(m => m.PhoneCode, false)
                                 .AddProperty<UserAddress>(m => m.Phone, false)
                                 .AddProperty<UserAddress>(m => m.AddTime, false)
                                 .AddProperty<UserAddress>(m => m.AddIp, false)
                                 .AddProperty<UserAddress>(m => m.LastTime, false)
                                 .AddProperty<UserAddress>(m => m.LastIp, false);
        }


        /// <summary>
        /// 插入实体。
        /// </summary>
        /// <param name="model">实体。</param>
        /// <returns>返回实体主键 。</returns>
        public static long Insert(UserAddress model)
        {
            // A failed insert returns -1, not 0, so callers must test for -1. On success the value
            // is whatever model.ID holds after InsertEntity returns.
            return WriteContext.InsertEntity(model) ? model.ID : -1;
        }


        /// <summary>
        /// 批量插入实体。
        /// </summary>
        /// <param name="list">实体数据集合。</param>
        /// <returns>返回操作结果。</returns>
        public static bool InsertList(IList<UserAddress> list)
        {
            return WriteContext.InsertListEntity(list);
        }


        /// <summary>
        /// 更新实体数据。
        /// </summary>
        /// <param name="model">实体数据。</param>
        /// <returns>返回操作结果。</returns>
        public static bool Update(UserAddress model)
        {
            return WriteContext.UpdateEntity(model);
        }


        /// <summary>
        /// 批量更新实体数据。
        /// </summary>
        /// <param name="list">实体数据集合。</param>
        /// <returns>返回操作结果。</returns>
        public static bool UpdateList(IList<UserAddress> list)
        {
            return WriteContext.UpdateListEntity(list);
        }


        /// <summary>
        /// 按主键删除实体。
        /// </summary>
        /// <param name="id">实体主键。</param>
        /// <returns>返回操作结果。</returns>
        public static bool DeletebyId(long id)
        {
            // Deletion goes through a predicate on ID rather than a loaded entity, so an unknown
            // id matches nothing.
            return WriteContext.DeleteEntity<UserAddress>(model => model.ID == id);
        }


        /// <summary>
        /// 按主键批量删除实体。
        /// </summary>
        /// <param name="idlist">主键集合。</param>
        /// <returns>返回操作结果</returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // The list is captured inside the predicate, so it is read when the delete runs, not
            // when the expression is built. An empty list matches no rows.
            return WriteContext.DeleteEntity<UserAddress>(model => idlist.Contains(model.ID));
        }


        /// <summary>
        /// 获取实体数据 按 ID 。
        /// </summary>
        /// <param name="Id">ID 。</param>
        /// <returns>返回实体数据。</returns>
        public static UserAddress GetModelbyId(long Id)
        {
            // Rows are filtered on ID and ordered by ID, and the first argument is 1; only element
            // 0 is ever used.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // Returns null both when the query yields null and when no row matches, so callers
            // cannot tell these cases apart.
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
