/*
 * Maps channels to their table for Entity Framework and fetches one channel by ID. ModelCreating
 * sets the key, the required columns, their lengths and defaults, and an index on WebInfoId, the
 * column that per-site channel queries filter on.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 栏目（商品 Product.Channel 的外键指向它）
    /// </summary>
    public class ChannelServices : MySystemDataServiceBase<Channel>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(Channel).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            // The table name comes from ChannelTypeManager, keyed by the entity's type name.
            builder.Entity<Channel>().ToTable(TableName());
            builder.Entity<Channel>().HasKey(m => m.ID);
            builder.Entity<Channel>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<Channel>().Property(m => m.WebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Channel>().Property(m => m.WebInfoChannelTypeId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Channel>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Channel>().Property(m => m.SeoTitle).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Channel>().Property(m => m.SeoKeywords).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Channel>().Property(m => m.SeoDescription).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<Channel>().Property(m => m.Url).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // ChildUrl is the detail-address template that ChannelManager.GetChannelChildUrl
            // returns.
            builder.Entity<Channel>().Property(m => m.ChildUrl).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Channel>().Property(m => m.RazorCshtmlId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Channel>().Property(m => m.ChildRazorCshtmlId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // New rows default to depth 1; ChannelManager.GetAllChildList compares these depths to
            // find a channel's descendants.
            builder.Entity<Channel>().Property(m => m.Leveled).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(1);
            builder.Entity<Channel>().Property(m => m.IsLogin).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<Channel>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<Channel>().HasIndex(m => m.WebInfoId);
        }

        public static Channel GetModelbyId(long id)
        {
            // Asks for at most one row, so a duplicate ID would still yield a single channel.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            // Returns null when nothing matches or the list is null.
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
