/*
 * Maps the ProductSku entity to its table and wraps the WriteContext and ReadContext inherited
 * from MySystemDataServiceBase in static helpers for SKU rows. ModelCreating sets the column
 * rules, a unique index on Sku and a required link to Product that cascades deletes. GetDataColumn
 * lists the mapped properties for callers. Writes cover single and list inserts, updates and
 * deletes, an Excel bulk merge, and builders for stock-changing SQL. Reads pass the Include
 * pre-operation, so returned SKUs carry their Product, and the table name is resolved through
 * ChannelTypeManager each time it is needed.
 */
namespace Lanravia.DAL
{
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using Z.EntityFramework.Extensions;
    using Lanravia.Data;

    public class ProductSkuServices : MySystemDataServiceBase<ProductSku>
    {
        /// <summary>
        /// Resolves the table by passing the entity type name "ProductSku" to
        /// ChannelTypeManager.GetTable. Both the EF mapping and the SQL builders below call it, so
        /// they target the same table.
        /// </summary>
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(ProductSku).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            // ToTable must use the same name the raw update builders use; otherwise EF queries and
            // the stock updates would work on different tables.
            builder.Entity<ProductSku>().ToTable(TableName());
            builder.Entity<ProductSku>().HasKey(m => m.ID);
            builder.Entity<ProductSku>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<ProductSku>().Property(m => m.ProductId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ProductSku>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(250).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ProductSku>().Property(m => m.Sku).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ProductSku>().Property(m => m.Value).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ProductSku>().Property(m => m.Image).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // Precision (10, 4) allows six digits before the point and four after, e.g.
            // 123456.1234 kg; the price columns below use (10, 2), so the largest price is
            // 99999999.99.
            builder.Entity<ProductSku>().Property(m => m.Weight).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 4).HasDefaultValue(0); ;

            //保留2位小数
            builder.Entity<ProductSku>().Property(m => m.Price).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ProductSku>().Property(m => m.MarketPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ProductSku>().Property(m => m.Stock).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ProductSku>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<ProductSku>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ProductSku>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);

            // No two SKU rows may share a Sku code, even under different products. An insert or
            // update with a duplicate code fails at the database. The Excel merge matches rows by
            // ProductId and Value, so this index still applies to the Sku values it writes.
            builder.Entity<ProductSku>().HasIndex(m => m.Sku).IsUnique();
            // Each SKU must point at an existing Product through ProductId. Deleting a product
            // removes its SKUs by cascade, and Product.ProductSkuList is the inverse collection.
            builder.Entity<ProductSku>().HasRequired(x => x.Product).WithMany(x => x.ProductSkuList).HasForeignKey(f => f.ProductId).WillCascadeOnDelete();
        }

        /// <summary>
        /// Builds a map from property name to flag via PropertyHelper.AddProperty. ID is the only
        /// entry added with the third argument set to true; the others use the helper's default.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> columnOption = new Dictionary<string, bool>();

            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.ID, true);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.ProductId);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Sku);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Value);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Title);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Image);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Weight);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Price);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.MarketPrice);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Stock);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.Status);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.LastTime);
            PropertyHelper.AddProperty<ProductSku>(columnOption, m => m.LastIp);
            return columnOption;
        }

        #region sql

        //处理组合
        public static DataExeHelper GetUpdateStock(long productId, string sku, long changeStock)
        {
            // Builds, but does not run, an update that adds changeStock to Stock as raw SQL text,
            // for the row matching both productId and sku. It also adds a Less comparison on Stock
            // against 0-changeStock. For example, changeStock -3 produces the SET text "Stock+-3"
            // and the value 3 in that comparison.
            return WriteContext.GetUpdate<ProductSku>(TableName(), null,
                //更新列
              new List<DataExeUpdateParam>() {
                    new DataExeUpdateParam("Stock",  Lanravia.Enum.DataFieldParamAs.SQL_ASIS, "Stock+" + changeStock),
              },
                 //更新条件
                  new List<DataExeWhereParam>()
                  {
                    new DataExeWhereParam("ProductId",productId),
                    new DataExeWhereParam("Sku",sku),
                    new DataExeWhereParam("Stock",Lanravia.Enum.DataFieldCompareType.Less,Lanravia.Enum.DataFieldParamAs.NUMBER,0-changeStock),
                }, Lanravia.Enum.DataExeCompare.And, 0, "");
        }
        //退货退款
        public static DataExeHelper GetRefundStock(long productId, string sku, long changeStock)
        {
            // Same SET expression as GetUpdateStock but filtered only by ProductId and Sku, with
            // no condition on the current Stock. changeStock 2 yields "Stock+2" whatever the stock
            // level. It passes -1 where GetUpdateStock passes 0.
            return WriteContext.GetUpdate<ProductSku>(TableName(), null,
                //更新列
              new List<DataExeUpdateParam>() {
                    new DataExeUpdateParam("Stock",  Lanravia.Enum.DataFieldParamAs.SQL_ASIS, "Stock+" + changeStock),
              },
                 //更新条件
                  new List<DataExeWhereParam>()
                  {
                    new DataExeWhereParam("ProductId",productId),
                    new DataExeWhereParam("Sku",sku),
                }, Lanravia.Enum.DataExeCompare.And, -1, "");
        }
        #endregion

        #region 增加

        /// <summary>
        /// Returns model.ID as it stands after InsertEntity reports success, and -1 when it reports
        /// failure. Callers must therefore treat -1 as "not inserted".
        /// </summary>
        public static long Insert(ProductSku model)
        {
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            else
            {
                return -1;
            }
        }

        public static bool InsertList(IList<ProductSku> list)
        {
            return WriteContext.InsertListEntity(list);
        }

        #endregion

        #region  Excel 导入数据

        /// <summary>
        /// A null or empty list returns true without touching the database. Otherwise BulkMerge
        /// from Z.EntityFramework.Extensions matches incoming rows to existing ones by ProductId
        /// plus Value. It updates the matches, inserts rows with no match, and sends them in
        /// batches of 2000. An exception from BulkMerge propagates, so true only means the merge
        /// call returned.
        /// </summary>
        public static bool Excel(List<ProductSku> list)
        {
            bool ok = false;

            if (list != null && list.Count > 0)
            {
                WriteContext.BulkMerge(list, options =>
                {
                    // With output mapping off, no values are read back, so IDs in the list are not
                    // refreshed after the merge.
                    options.AutoMapOutputDirection = false;
                    options.BatchSize = 2000;
                    // Runs the merge on the same WriteContext rather than a new context.
                    options.ContextFactory = context => WriteContext;
                    options.InsertIfNotExists = true;
                    options.ColumnPrimaryKeyExpression = c => new { c.ProductId, c.Value };
                    // ID is left out of the input columns, so merged rows never write their own
                    // key.
                    options.ColumnInputExpression = c => new { c.ProductId, c.Sku, c.Value, c.Title, c.Image, c.Weight, c.Price, c.MarketPrice, c.Stock, c.Status, c.LastTime, c.LastIp };
                });
                ok = true;
            }
            else
            {
                ok = true;
            }
            return ok;
        }

        #endregion

        #region 更新

        /// <summary>
        /// 修改单条数据
        /// </summary>
        public static bool Update(ProductSku model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 修改多条数据
        /// </summary>
        public static bool UpdateList(IList<ProductSku> list)
        {
            return WriteContext.UpdateListEntity(list);
        }

        #endregion

        #region 删除

        public static bool DeletebyId(long id)
        {
            // Deletes by primary key through WriteContext.DeleteEntity and returns its result.
            return WriteContext.DeleteEntity<ProductSku>(model => model.ID == id);
        }

        public static bool DeleteList(IList<long> idlist)
        {
            // idlist.Contains is translated into a membership test on ID. An empty list matches no
            // rows.
            return WriteContext.DeleteEntity<ProductSku>(model => idlist.Contains(model.ID));
        }

        #endregion

        #region  获取一条实体

        /// <summary>
        /// ProductSku
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static ProductSku GetModelbyId(long Id)
        {
            // Asks GetAllList for at most one row with that ID, ordered by ID ascending. It
            // returns null when nothing is found, and the Product is loaded because GetAllList
            // applies Include.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region 列表 扩展的所有 GetModelList 对应 GetAllList

        public static PreOperation<ProductSku> Include()
            {
                // Creates a new pre-operation on each call that eager-loads the Product
                // navigation. The reads below pass it so callers can use sku.Product without
                // another query.
                return new PreOperation<ProductSku>(list => list.Include(model => model.Product));
            }

        public static bool DeleteList(Expression<Func<ProductSku, bool>> expression )
    {
        // Deletes every row matching the expression, passing the Include pre-operation along with
        // it.
        return WriteContext.DeleteEntity(expression, Include());
    }

        public static long GetCount(Expression<Func<ProductSku, bool>> linqWhere = null)
        {
            // Counts matching rows with the Include pre-operation applied, as the list methods do.
            return ReadContext.CountEntity(linqWhere, Include());
        }

        /// <summary> 
        /// 分页列表
        /// </summary> 
        /// <param name="pageSize">maximum rows returned</param>
        /// <param name="pageIndex">0-based index of page to retrieve</param>
        /// <param name="doCount">返回输出的总行数</param>
        /// <param name="keySelector">排序</param>
        /// <param name="isDesc">是否DESC排序</param>
        /// <returns>查询结果</returns>
        public static IList<ProductSku> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ProductSku, object>> keySelector = null, bool isDesc = false, Expression<Func<ProductSku, bool>> linqWhere = null)
        {
            // The out parameter must be assigned before use. ReadContext.GetDataPageEntity then
            // overwrites it through its own out argument with the total row count.
            doCount = 0;
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, Include());
        }

        /// <summary> 
        /// 分页列表
        /// </summary> 
        /// <param name="pageSize">maximum rows returned</param>
        /// <param name="pageIndex">0-based index of page to retrieve</param>
        /// <param name="doCount">返回输出的总行数</param>
        /// <param name="linqOrder">排序</param>
        /// <returns>查询结果</returns>
        public static IList<ProductSku> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ProductSku, object>>, bool> linqOrder, Expression<Func<ProductSku, bool>> linqWhere = null)
        {
            // Same as the overload above, but the sort comes as a dictionary of key expressions
            // paired with a flag, handed to ReadContext unchanged.
            doCount = 0;
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, linqOrder, linqWhere, Include());
        }
       
        /// <summary> 
        /// 指定数量列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="keySelector"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllList(int count = 0, Expression<Func<ProductSku, bool>> linqWhere = null, Expression<Func<ProductSku, object>> keySelector = null, bool isDesc = false)
        {
            // Unpaged list with an optional filter and one sort key. GetModelbyId relies on this
            // overload with count 1.
            return ReadContext.GetDataEntity(count, linqWhere, Include(), keySelector, isDesc);
        }

        /// <summary>
        /// 指定数量列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ProductSku> GetAllList(int count, Expression<Func<ProductSku, bool>> linqWhere, Dictionary<Expression<Func<ProductSku, object>>, bool> linqOrder)
        {
            // Like the overload above, but takes several sort keys in a dictionary, which is
            // passed to ReadContext.GetDataEntity as given.
            return ReadContext.GetDataEntity(count, linqWhere, Include(), linqOrder);
        }

            #endregion

    }
}
