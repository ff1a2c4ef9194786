/*
 * Maps member log entries to their table for Entity Framework. The log type is stored as an enum
 * column, the contact and IP columns have length limits, and an index on UserID supports reading a
 * member's logs.
 */
namespace Lanravia.DAL
{
    using Lanravia.Enum;
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 会员日志
    /// </summary>
    public class MemberUsersLogServices : MySystemDataServiceBase<MemberUsersLog>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(MemberUsersLog).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUsersLog>().ToTable(TableName());
            builder.Entity<MemberUsersLog>().HasKey(m => m.ID);
            // Rows that do not set a log type default to BasicInfoEdit.
            builder.Entity<MemberUsersLog>().Property(m => m.LogType).IsRequired().HasEnumColumnType().HasDefaultValue(MemberUsersLogType.BasicInfoEdit);
            builder.Entity<MemberUsersLog>().Property(m => m.UserID).IsRequired().HasDefaultValue(0);
            builder.Entity<MemberUsersLog>().Property(m => m.Mobile).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersLog>().Property(m => m.Email).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersLog>().Property(m => m.UserName).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersLog>().Property(m => m.Message).IsRequired().HasDefaultValue(ColumnType_LongText);
            // AddTime is required; its default is given by ColumnType_DateTime.
            builder.Entity<MemberUsersLog>().Property(m => m.AddTime).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUsersLog>().Property(m => m.AddIp).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // The index is not unique, so a member can have many log rows.
            builder.Entity<MemberUsersLog>().HasIndex(m => m.UserID);
        }
    }
}
