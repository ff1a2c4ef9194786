/*
 * Maps administrator action logs to their table for Entity Framework and inserts single log
 * entries. Each entry stores the log type and its name, the acting administrator's ID, user name
 * and name, a title, a data payload, the time and the IP. An index on AdminId supports reading one
 * administrator's entries.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 管理员操作日志
    /// </summary>
    public class PermissionsLogServices : MySystemDataServiceBase<PermissionsLog>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(PermissionsLog).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsLog>().ToTable(TableName());
            builder.Entity<PermissionsLog>().HasKey(m => m.ID);
            builder.Entity<PermissionsLog>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<PermissionsLog>().Property(m => m.LogType).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.LogTypeName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.AdminId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<PermissionsLog>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // Data is long text, so a payload of any length fits.
            builder.Entity<PermissionsLog>().Property(m => m.Data).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<PermissionsLog>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<PermissionsLog>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // The index is not unique; one administrator has many entries.
            builder.Entity<PermissionsLog>().HasIndex(m => m.AdminId);
        }

        public static long Insert(PermissionsLog model)
        {
            // Returns the model's ID as it stands after InsertEntity, or -1 when the insert
            // reports failure.
            return WriteContext.InsertEntity(model) ? model.ID : -1;
        }
    }
}
