/*
 * Maps uploaded user files, each with an owner UserID, a FilePath of up to 500 characters and an
 * IsCache flag that defaults to true, and builds an UPDATE statement for that flag.
 */
namespace Lanravia.DAL
{
    using Lanravia.Data;
    using Lanravia.Enum;
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System.Collections.Generic;
    using System.Data.Entity;

    /// <summary>
    /// 用户上传文件
    /// </summary>
    public class UserFilesServices : MySystemDataServiceBase<UserFiles>
    {
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(UserFiles).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<UserFiles>().ToTable(TableName());
            builder.Entity<UserFiles>().HasKey(m => m.ID);
            builder.Entity<UserFiles>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<UserFiles>().Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserFiles>().Property(m => m.FilePath).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFiles>().Property(m => m.IsCache).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
        }

        /// <summary>
        /// 评价时更新文件的缓存状态
        /// </summary>
        public static DataExeHelper GetUpdateRate(UserFiles model)
        {
            // Builds the statement but does not run it, so the caller must execute the returned
            // DataExeHelper. ID is marked true in the dictionary, which makes it the key column;
            // IsCache is the column written. The first AddProperty copies the plain dictionary
            // into a new PropertyDictionary<UserFiles>, and the second adds to that same instance.
            return WriteContext.GetUpdate(TableName(), model, new Dictionary<string, bool>()
                .AddProperty<UserFiles>(m => m.ID, true)
                .AddProperty<UserFiles>(m => m.IsCache), DataExeCompare.And, 0L, "");
        }
    }
}
