/*
 * Maps administrators to their table for Entity Framework and fetches one by ID or by user name.
 * PermissionsAdminManager trims names before the lookup by name.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 管理员
    /// </summary>
    public class PermissionsAdminServices : MySystemDataServiceBase<PermissionsAdmin>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(PermissionsAdmin).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsAdmin>().ToTable(TableName());
            builder.Entity<PermissionsAdmin>().HasKey(m => m.ID);
            builder.Entity<PermissionsAdmin>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<PermissionsAdmin>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsAdmin>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsAdmin>().Property(m => m.ProfilePhoto).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // The administrator's permission list is kept as long text in a single column.
            builder.Entity<PermissionsAdmin>().Property(m => m.PermissionsList).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // A unique index rejects a second administrator with the same user name, so a lookup
            // by name matches at most one row.
            builder.Entity<PermissionsAdmin>().HasIndex(m => m.UserName).IsUnique();
        }

        public static PermissionsAdmin GetModelbyId(long id)
        {
            // Returns null when no row has this ID.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }

        public static PermissionsAdmin GetModelbyUserName(string userName)
        {
            // Matches the name exactly; blank input and trimming are handled by
            // PermissionsAdminManager before this call.
            var list = GetAllList(1, model => model.UserName == userName, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
