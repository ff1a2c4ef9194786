/*
 * Maps countries to their table for Entity Framework. The table name comes from
 * ChannelTypeManager, and both title columns are required and at most 100 characters.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 国家/地区
    /// </summary>
    public class CountryServices : MySystemDataServiceBase<Country>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(Country).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<Country>().ToTable(TableName());
            builder.Entity<Country>().HasKey(m => m.ID);
            builder.Entity<Country>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // Titles longer than 100 characters do not fit the column.
            builder.Entity<Country>().Property(m => m.title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Country>().Property(m => m.titleEn).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
        }
    }
}
