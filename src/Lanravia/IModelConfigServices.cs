/*
 * Maps each configuration record type to a table found by looking up the record type's name.
 * Subclasses must say which model columns are left out of configuration.
 */
using Lanravia.MySystemData;
using System.Collections.Generic;
using System.Data.Entity;

namespace Lanravia
{
    /// <summary>
    /// 模型字段配置的数据服务：TConfig 为配置记录（表），TModel 为被配置的实体
    /// </summary>
    public abstract class IModelConfigServices<TConfig, TModel> : MySystemDataServiceBase<TConfig> where TConfig : class
    {
        public static string TableName()
        {
            // The lookup uses the short class name, without its namespace.
            return ChannelTypeManager.GetTable(typeof(TConfig).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<TConfig>().ToTable(TableName());
        }

        /// <summary>
        /// 不可配置的实体列
        /// </summary>
        public abstract IList<string> UnIncludeColumns();
    }
}
