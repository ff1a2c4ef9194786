/*
 * Maps admin menus to their table for Entity Framework and inserts a batch of menus.
 * PermissionsMenuManager caches these rows per site and looks them up by CheckKey.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Collections.Generic;
    using System.Data.Entity;

    /// <summary>
    /// 后台菜单
    /// </summary>
    public class PermissionsMenuServices : MySystemDataServiceBase<PermissionsMenu>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(PermissionsMenu).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsMenu>().ToTable(TableName());
            builder.Entity<PermissionsMenu>().HasKey(m => m.ID);
            builder.Entity<PermissionsMenu>().Property(m => m.Title).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsMenu>().Property(m => m.IconCode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsMenu>().Property(m => m.Url).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // CheckKey is matched without regard to case in
            // PermissionsMenuManager.GetModelbyCheckKey.
            builder.Entity<PermissionsMenu>().Property(m => m.CheckKey).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsMenu>().Property(m => m.PermissionsList).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<PermissionsMenu>().Property(m => m.AddIp).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsMenu>().Property(m => m.LastIp).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }

        /// <summary>
        /// 批量增加
        /// </summary>
        public static bool Insert(List<PermissionsMenu> list)
        {
            // Returns InsertListEntity's result for the whole batch. PermissionsMenuManager's
            // cached lists stay as they are until its RemoveCache is called.
            return WriteContext.InsertListEntity(list);
        }
    }
}
