/*
 * Maps shipping-area templates to their table for Entity Framework and provides their basic data
 * operations. Those operations are insert, update of one row or a list, delete by one ID or a list
 * of IDs, and fetch by ID. Each write returns the write context's success flag, except Insert,
 * which returns an ID.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    /// <summary>
    /// 配送区域模板
    /// </summary>
    public class ShipAreaTemplateServices : MySystemDataServiceBase<ShipAreaTemplate>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(ShipAreaTemplate).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<ShipAreaTemplate>().ToTable(TableName());
            builder.Entity<ShipAreaTemplate>().HasKey(m => m.ID);
            builder.Entity<ShipAreaTemplate>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<ShipAreaTemplate>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShipAreaTemplate>().Property(m => m.Area).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // Precision (10, 2) allows 8 digits before the decimal point and 2 after, so the
            // largest value is 99999999.99.
            builder.Entity<ShipAreaTemplate>().Property(m => m.FirstEstimate).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipAreaTemplate>().Property(m => m.FirstPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipAreaTemplate>().Property(m => m.AddEstimate).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipAreaTemplate>().Property(m => m.AddPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipAreaTemplate>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            // sortTime is a separate column from AddTime and LastTime, and all three are required.
            builder.Entity<ShipAreaTemplate>().Property(m => m.sortTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ShipAreaTemplate>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ShipAreaTemplate>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShipAreaTemplate>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ShipAreaTemplate>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }

        public static long Insert(ShipAreaTemplate model)
        {
            // Returns the model's ID as it stands after InsertEntity, or -1 when the insert
            // reports failure.
            return WriteContext.InsertEntity(model) ? model.ID : -1;
        }

        public static bool Update(ShipAreaTemplate model)
        {
            // Returns UpdateEntity's success flag.
            return WriteContext.UpdateEntity(model);
        }

        public static bool UpdateList(IList<ShipAreaTemplate> list)
        {
            // Applies the update to the whole list and returns a single success flag for it.
            return WriteContext.UpdateListEntity(list);
        }

        public static bool DeletebyId(long id)
        {
            // Deletes the rows that match this ID and returns the write context's result.
            return WriteContext.DeleteEntity<ShipAreaTemplate>(model => model.ID == id);
        }

        public static bool DeleteList(IList<long> idlist)
        {
            // Deletes every row whose ID is in idlist and returns one success flag for the whole
            // call.
            return WriteContext.DeleteEntity<ShipAreaTemplate>(model => idlist.Contains(model.ID));
        }

        public static ShipAreaTemplate GetModelbyId(long id)
        {
            // Asks for at most one row and returns null when none matches.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
