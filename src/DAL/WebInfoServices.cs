/*
 * Maps the site entity and offers a lookup by ID. Only three columns are configured: the status
 * flag (default true), CopyWebType (default WebType.none) and CopyWebInfoId (default 0). It has no
 * insert or update helpers of its own.
 */
namespace Lanravia.DAL
{
    using Lanravia.Enum;
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Data.Entity;

    /// <summary>
    /// 站点
    /// </summary>
    public class WebInfoServices : MySystemDataServiceBase<WebInfo>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(WebInfo).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<WebInfo>().ToTable(TableName());
            builder.Entity<WebInfo>().HasKey(m => m.ID);
            builder.Entity<WebInfo>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<WebInfo>().Property(m => m.status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<WebInfo>().Property(m => m.CopyWebType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(WebType.none);
            builder.Entity<WebInfo>().Property(m => m.CopyWebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
        }

        public static WebInfo GetModelbyId(long id)
        {
            // Returns the first matching row, or null when the base query gives null or an empty
            // list.
            var list = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return list != null && list.Count > 0 ? list[0] : null;
        }
    }
}
