/*
 * Maps the shipping-template entity to its table and offers static insert, update and lookup by
 * ID. ModelCreating sets up the EF column mapping: key, required flags, text lengths, decimal
 * precision and a DefaultValue annotation on each column. The static methods go through the base
 * class's shared WriteContext and GetAllList, so this class keeps no state of its own.
 */
namespace Lanravia.DAL
{
    using Lanravia.Enum;
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 运费模板
    /// </summary>
    public class ShipTemplateServices : MySystemDataServiceBase<ShipTemplate>
    {
        public static string TableName()
        {
            // GetTable returns the name it is given, so the table is named after the entity type,
            // e.g. ShipTemplate.
            return ChannelTypeManager.GetTable(typeof(ShipTemplate).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<ShipTemplate>().ToTable(TableName());
            builder.Entity<ShipTemplate>().HasKey(m => m.ID);
            builder.Entity<ShipTemplate>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<ShipTemplate>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // Both enum columns are required and carry a default member: ShipTemplateType.Number
            // here and NoShipPriceType.NotShip on the next line.
            builder.Entity<ShipTemplate>().Property(m => m.ShipTemplateType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(ShipTemplateType.Number);
            builder.Entity<ShipTemplate>().Property(m => m.NoShipPriceType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(NoShipPriceType.NotShip);
            // The four pricing columns from here share decimal(10,2), which allows 8 digits before
            // the point and 2 after, so 12345678.99 is the largest value; each defaults to 0.
            builder.Entity<ShipTemplate>().Property(m => m.FirstEstimate).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipTemplate>().Property(m => m.FirstPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipTemplate>().Property(m => m.AddEstimate).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipTemplate>().Property(m => m.AddPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShipTemplate>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ShipTemplate>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShipTemplate>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ShipTemplate>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }

        public static long Insert(ShipTemplate model)
        {
            // Returns -1 when InsertEntity reports failure; otherwise returns the ID the model
            // holds after the insert.
            return WriteContext.InsertEntity(model) ? model.ID : -1;
        }

        public static bool Update(ShipTemplate model)
        {
            return WriteContext.UpdateEntity(model);
        }

        public static ShipTemplate GetModelbyId(long id)
        {
            // Takes the first element of the base query for this ID; a null or empty result gives
            // null rather than an exception.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
