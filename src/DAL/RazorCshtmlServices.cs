/*
 * Maps front-end templates to their table for Entity Framework, with a required name of at most
 * 200 characters.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 前台模板
    /// </summary>
    public class RazorCshtmlServices : MySystemDataServiceBase<RazorCshtml>
    {
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<RazorCshtml>().ToTable(ChannelTypeManager.GetTable(typeof(RazorCshtml).Name));
            builder.Entity<RazorCshtml>().HasKey(m => m.ID);
            builder.Entity<RazorCshtml>().Property(m => m.Name).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
        }
    }
}
