/*
 * Maps members to their table for Entity Framework and fetches a member by ID or by user name.
 * ModelCreating sets length limits on the contact columns, a default of true for Status, and an
 * index on UserName.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 会员（收货地址 UserAddress.User 的外键指向它）
    /// </summary>
    public class MemberUsersServices : MySystemDataServiceBase<MemberUsers>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(MemberUsers).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUsers>().ToTable(TableName());
            builder.Entity<MemberUsers>().HasKey(m => m.ID);
            builder.Entity<MemberUsers>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<MemberUsers>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.Email).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.Mobile).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.Avatar).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            // This index is not unique, unlike the one for administrators.
            builder.Entity<MemberUsers>().HasIndex(m => m.UserName);
        }

        public static MemberUsers GetModelbyId(long id)
        {
            // Asks for at most one row and returns null when none matches.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }

        public static MemberUsers GetModelbyUserName(string userName)
        {
            // The name must match exactly. Because the index allows duplicates, the lowest ID wins
            // when several members share a name.
            var list = GetAllList(1, model => model.UserName == userName, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
