/*
 * Maps provinces to their table for Entity Framework, with each row tied to a country through
 * CountryID.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 省/直辖市
    /// </summary>
    public class ProvinceServices : MySystemDataServiceBase<Province>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(Province).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<Province>().ToTable(TableName());
            builder.Entity<Province>().HasKey(m => m.ID);
            builder.Entity<Province>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<Province>().Property(m => m.CountryID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Province>().Property(m => m.title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // Indexes CountryID, the column that filters the provinces of one country.
            builder.Entity<Province>().HasIndex(m => m.CountryID);
        }
    }
}
