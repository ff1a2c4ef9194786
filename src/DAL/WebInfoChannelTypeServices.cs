/*
 * Maps channel types and offers static insert, update and lookup by ID through the base class's
 * WriteContext and GetAllList. Each channel type links a Name to a ControllerName/ActionName pair
 * and also holds RazorCshtmlId, ChildRazorCshtmlId, IsSetProduct and TargetWebInfoId.
 */
namespace Lanravia.DAL
{
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 栏目类型（商品字段设置 ProductConfig 的外键指向它）
    /// </summary>
    public class WebInfoChannelTypeServices : MySystemDataServiceBase<WebInfoChannelType>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(WebInfoChannelType).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<WebInfoChannelType>().ToTable(TableName());
            builder.Entity<WebInfoChannelType>().HasKey(m => m.ID);
            builder.Entity<WebInfoChannelType>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // Name, ControllerName and ActionName are each required text of at most 100
            // characters.
            builder.Entity<WebInfoChannelType>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelType>().Property(m => m.ControllerName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelType>().Property(m => m.ActionName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // The non-text columns from here on are annotated with a default of 0, or false for
            // IsSetProduct.
            builder.Entity<WebInfoChannelType>().Property(m => m.RazorCshtmlId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelType>().Property(m => m.ChildRazorCshtmlId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelType>().Property(m => m.IsSetProduct).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<WebInfoChannelType>().Property(m => m.TargetWebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
        }

        public static long Insert(WebInfoChannelType model)
        {
            // Returns -1 on a failed insert, otherwise the ID the model holds after InsertEntity.
            return WriteContext.InsertEntity(model) ? model.ID : -1;
        }

        public static bool Update(WebInfoChannelType model)
        {
            return WriteContext.UpdateEntity(model);
        }

        public static WebInfoChannelType GetModelbyId(long id)
        {
            // Returns the first element of the base query for this ID, or null when nothing comes
            // back.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
