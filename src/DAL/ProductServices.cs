/*
 * Maps the Product entity to a table whose name is looked up at runtime, and offers static methods
 * to insert, update, delete and query products. Writes that also touch product SKUs build a list
 * of DataExeHelper commands and hand the whole list to WriteContext.ExecuteNonQuery in one call.
 * Reads go through ReadContext with the PreOperation from Include(), so Channel and ProductSkuList
 * load with each product. TableName() feeds the mapping, the command builders and the raw SQL, and
 * GetDataColumn() gives Insert and Update their column list.
 */
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.MySystemData;
using Lanravia.Data;
using System.Data.Entity;
using Lanravia.Enum;
namespace Lanravia.DAL
{
    /// <summary>
    /// 业务逻辑   Product 产品表            
    /// </summary>
    public class ProductServices : MySystemData.MySystemDataServiceBase<Product>
    {
        /// <summary>
        /// Looks up the table name through ChannelTypeManager, keyed by the type name "Product",
        /// instead of using a fixed string. The mapping, the command builders and UpdateClicks all
        /// call this, so they all use the same resolved name.
        /// </summary>
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(Product).Name);
        }

        /// <summary>
        /// 字段配置
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Maps Product to the resolved table name with ID as its key. The chain below ends
            // with a required Channel relation on channelId that cascades on delete, so deleting a
            // Channel also deletes its products.
            builder.Entity<Product>().ToTable(TableName());
            builder.Entity<Product>().HasKey(m => m.ID);
            // Every property passes the shared MyDataHelperAbstract.IsUnicode flag, so one setting
            // controls Unicode storage for the whole table.
            builder.Entity<Product>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();  //*非空
            builder.Entity<Product>().Property(m => m.channelId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0); //*非空 默认0
            // The text defaults come from the base class's ColumnType_* members, not from
            // literals. Only title, titleSub, seoTitle, addIp, lastIp, img and image get
            // HasMaxLength here; the long-text columns get none.
            builder.Entity<Product>().Property(m => m.title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText); //*非空 200字符
            builder.Entity<Product>().Property(m => m.titleSub).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText); //*非空 200字符
            builder.Entity<Product>().Property(m => m.seoTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText); //*非空 500字符
            builder.Entity<Product>().Property(m => m.seoKeywords).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText); //*非空 长文本
            builder.Entity<Product>().Property(m => m.seoDescription).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText); //*非空 长文本
            builder.Entity<Product>().Property(m => m.addTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime); //*非空 时间
            builder.Entity<Product>().Property(m => m.addIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText); //*非空 50字符
            builder.Entity<Product>().Property(m => m.sortTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime); //*非空 时间
            builder.Entity<Product>().Property(m => m.lastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime); //*非空 时间
            builder.Entity<Product>().Property(m => m.lastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText); //*非空 50字符
            // The three flags isTop, Status and isBluetooth are all mapped with a default of true.
            builder.Entity<Product>().Property(m => m.isTop).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true); //*非空 bool值 true/false
            builder.Entity<Product>().Property(m => m.Status).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true); //*非空 bool值 true/false
            builder.Entity<Product>().Property(m => m.isBluetooth).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true); //*非空 bool值 true/false
            builder.Entity<Product>().Property(m => m.clicks).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0); //*非空 默认0
            builder.Entity<Product>().Property(m => m.saleCount).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0); //*非空 默认0
            builder.Entity<Product>().Property(m => m.img).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText); //*非空 200字符
            builder.Entity<Product>().Property(m => m.image).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText); //*非空 200字符
            builder.Entity<Product>().Property(m => m.images).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText); //*非空 多文本，或者大长度
            builder.Entity<Product>().Property(m => m.comment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText); //*非空 多文本，或者大长度
            builder.Entity<Product>().Property(m => m.parameter).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText); //*非空 多文本，或者大长度
            builder.Entity<Product>().Property(m => m.packing).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText); //*非空 多文本，或者大长度
            // 表 Product 外键 channelId Channel Id
            builder.Entity<Product>().HasRequired<Channel>(x => x.Channel)
                  .WithMany().HasForeignKey(f => f.channelId).WillCascadeOnDelete(true);

        }

        /// <summary>
        /// 获取字段
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Builds the column list used by Insert and Update. A property mapped in ModelCreating
            // but not added here is left out of the commands those two methods build.
            Dictionary<string, bool> MyColumn = new Dictionary<string, bool>();
            // ID is the only entry added with true, which the comment marks as the primary key.
            // Every other column uses the AddProperty default.
            MyColumn.AddProperty<Product>((m) => m.ID, true);   //主键
            MyColumn.AddProperty<Product>((m) => m.channelId);   //Channel Id
            MyColumn.AddProperty<Product>((m) => m.title);   //标题
            MyColumn.AddProperty<Product>((m) => m.titleSub);   //副标题
            MyColumn.AddProperty<Product>((m) => m.seoTitle);   //网页标题
            MyColumn.AddProperty<Product>((m) => m.seoKeywords);   //网页关键词
            MyColumn.AddProperty<Product>((m) => m.seoDescription);   //网页描述
            MyColumn.AddProperty<Product>((m) => m.addTime);   //添加时间
            MyColumn.AddProperty<Product>((m) => m.addIp);   //添加IP
            MyColumn.AddProperty<Product>((m) => m.sortTime);   //排序时间
            MyColumn.AddProperty<Product>((m) => m.lastTime);   //最后修改
            MyColumn.AddProperty<Product>((m) => m.lastIp);   //最后修改IP
            MyColumn.AddProperty<Product>((m) => m.isTop);   //是否推荐
            MyColumn.AddProperty<Product>((m) => m.Status);   //是否显示
            MyColumn.AddProperty<Product>((m) => m.isBluetooth);   //是否蓝牙
            MyColumn.AddProperty<Product>((m) => m.clicks);   //点击率
            MyColumn.AddProperty<Product>((m) => m.saleCount);   //销量
            MyColumn.AddProperty<Product>((m) => m.img);   //缩略图
            MyColumn.AddProperty<Product>((m) => m.image);   //图片
            MyColumn.AddProperty<Product>((m) => m.images);   //图集
            MyColumn.AddProperty<Product>((m) => m.comment);   //介绍
            MyColumn.AddProperty<Product>((m) => m.parameter);   //规格参数
            MyColumn.AddProperty<Product>((m) => m.packing);   //包装清单
            return MyColumn;
        }

        #region 添加/修改/删除/...

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static long Insert(Product model)
        {
            // The product insert goes first in the list and the SKU inserts follow, so all the
            // commands run in the single ExecuteNonQuery call.
            List<DataExeHelper> exes = new List<DataExeHelper>();
            // The "ProductId" placeholder tags this insert. The new product's ID is read back from
            // the result under the same placeholder key.
            exes.Add(WriteContext.GetInsert<Product>(TableName(), model, GetDataColumn(), WriteContext.GetPlaceholder("ProductId")));

            // A null ProductSkuList simply inserts the product with no SKU rows.
            if (model.ProductSkuList != null)
            {
                foreach (var item in model.ProductSkuList)
                {
                    // The SKU inserts pass an empty placeholder, so no value is tagged for reading
                    // back from them.
                    exes.Add(WriteContext.GetInsert<ProductSku>(ProductSkuServices.TableName(),
                        item, ProductSkuServices.GetDataColumn(), ""));
                }
            }

            var result = WriteContext.ExecuteNonQuery(exes);
            // Returns the ID stored under the placeholder, or 0 if none is found, when Key is
            // true, and -1 when it is false. For example, a successful insert that yields ID 42
            // returns 42, and a failed run returns -1.
            return result.Key == true ? result.Value.GetLongValue(WriteContext.GetPlaceholder("ProductId"), 0) : -1;

        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(Product model)
        {
            // Rewrites a product and its SKUs in one command list: update the product row, delete
            // every SKU whose ProductId equals model.ID, then insert the current list.
            List<DataExeHelper> update = new List<DataExeHelper>();

            update.Add(WriteContext.GetUpdate<Product>(TableName(), model, GetDataColumn()));
            // The delete must come before the inserts, or it would also remove the SKUs just
            // added. When ProductSkuList is null, the existing SKUs are still deleted and nothing
            // is re-added.
            update.Add(WriteContext.GetDelete(ProductSkuServices.TableName(),
                new List<DataExeWhereParam>() { new DataExeWhereParam("ProductId", model.ID) }, -1));
            if (model.ProductSkuList != null)
            {
                foreach (var item in model.ProductSkuList)
                {
                    update.Add(WriteContext.GetInsert<ProductSku>(ProductSkuServices.TableName(),
                        item, ProductSkuServices.GetDataColumn(), ""));
                }
            }

            // Reports only the Key flag of the execution result.
            return WriteContext.ExecuteNonQuery(update).Key == true ? true : false;

        }

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool UpdateList(IList<Product> list)
        {
            // Hands the whole list to WriteContext.UpdateListEntity without touching SKUs, unlike
            // Update.
            return WriteContext.UpdateListEntity<Product>(list);
        }

        /// <summary>
        /// Returns the update command without running it, so a caller can add it to its own command
        /// list. SQL_ASIS puts the expression in as raw SQL, so the database adds to the stored
        /// value. For example, productId 7 with changeCount 3 sets saleCount to "saleCount+3" where
        /// ID equals 7, and changeCount -2 gives "saleCount+-2".
        /// </summary>
        public static DataExeHelper GetUpdateSaleCount(long productId, long changeCount)
        {
            return WriteContext.GetUpdate<Product>(TableName(), null,
                new List<DataExeUpdateParam>()
                 {
                     new DataExeUpdateParam("saleCount", DataFieldParamAs.SQL_ASIS, "saleCount+"+ changeCount.ToString()),

                 }, new List<DataExeWhereParam>()
                 {
                     new DataExeWhereParam("ID",productId)
                 }, DataExeCompare.Equal, 0, "");
        }

        /// <summary>
        /// 按ID删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deletes through a predicate on ID and does not pass the Include pre-operation used
            // by the expression overload of DeleteList.
            return WriteContext.DeleteEntity<Product>((model) => model.ID == id);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // For an empty idlist the predicate is false for every product, so it matches no row.
            return WriteContext.DeleteEntity<Product>(model => idlist.Contains(model.ID));
        }

        #endregion

        #region 查询方法

        /// <summary>
        /// 获取实体模型
        /// </summary>
        /// <returns></returns>
        public static Product GetModelbyId(long Id)
        {
            // Asks for one record matching the ID, ordered by ID. Returns null when the list is
            // null or empty.
            var list = GetAllList(1, (model) => model.ID == Id, model => model.ID);
            return (list != null && list.Count > 0) ? list[0] : null;
        }

        /// <summary>
        /// Builds the pre-operation passed to every read and to the expression overload of
        /// DeleteList. It eager-loads Channel and ProductSkuList on the query.
        /// </summary>
        public static PreOperation<Product> Include()
        {
            return new PreOperation<Product>((list) =>
            {
                return list.Include(m => m.Channel).Include(m => m.ProductSkuList);   //Channel Id
            });
        }


        /// <summary>
        /// 使用带预操作的删除
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static bool DeleteList(Expression<Func<Product, bool>> expression)
        {
            // Unlike DeletebyId and the id-list overload, this delete passes Include(), so related
            // Channel and SKU data are part of the query it runs.
            return WriteContext.DeleteEntity<Product>(expression, ProductServices.Include());
        }

        /// <summary>
        /// 获取总数量
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<Product, bool>> linqWhere = null)
        {
            // Counting also passes Include(), the same as the list reads.
            return ReadContext.CountEntity<Product>(linqWhere, ProductServices.Include());
        }

        public static IList<Product> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Product, object>> keySelector = null, bool isDesc = false, Expression<Func<Product, bool>> linqWhere = null)
        {
            doCount = 0;
            // Pages with a single key and direction. doCount is filled by GetDataPageEntity
            // through the out argument.
            return ReadContext.GetDataPageEntity<Product>(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, ProductServices.Include());
        }

        /// <summary>
        /// 获取实体模型（动态条件）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static IList<Product> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Product, object>>, bool> linqOrder, Expression<Func<Product, bool>> linqWhere = null)
        {
            doCount = 0;

            // Takes several sort keys, each key selector paired with a bool, and pages through
            // them in a single call.
            return ReadContext.GetDataPageEntity<Product>(pageSize, pageIndex, out doCount, linqOrder, linqWhere, ProductServices.Include());
        }

        /// <summary>
        /// 获取实体记录集（动态）
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IList<Product> GetAllList(int count = 0, Expression<Func<Product, bool>> linqWhere = null, Expression<Func<Product, object>> keySelector = null, bool isDesc = false)
        {
            // Unpaged read that also passes Include(), so Channel and ProductSkuList are loaded
            // with each product.
            return ReadContext.GetDataEntity<Product>(count, linqWhere, ProductServices.Include(), keySelector, isDesc);
        }

        /// <summary>
        /// 获取实体记录集（动态加多排序）
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IList<Product> GetAllList(int count, Expression<Func<Product, bool>> linqWhere, Dictionary<Expression<Func<Product, object>>, bool> linqOrder)
        {
            // Same as the overload above, but ordered by several keys taken from linqOrder.
            return ReadContext.GetDataEntity<Product>(count, linqWhere, ProductServices.Include(), linqOrder);
        }

        /// <summary>
        /// 获取分组记录集（动态）
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IList<TResult> GetGroupByList<TKey, TResult>(int count,
            Expression<Func<Product, bool>> linqWhere, Expression<Func<Product, TKey>> keySelector,
            Expression<Func<TKey, IEnumerable<Product>, TResult>> resultSelector, Func<TResult, object> linqOrder, bool isDesc = false
            ) where TResult : class
        {
            // Grouping goes straight to ReadContext without Include(), so only the fields used by
            // keySelector and resultSelector drive the result.
            return ReadContext.GetGroupByList<Product, TKey, TResult>(count, linqWhere,
                keySelector, resultSelector, linqOrder, isDesc);
        }

        #endregion


        /// <summary>
        /// 点击数加1（原文本SQL）
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static long UpdateClicks(long Id)
        {
            // Builds the statement as text. The table is aliased "a", but the column names are not
            // qualified with it.
            string sqlstr = "update " + TableName() + " as a set ";
            sqlstr += " clicks =clicks+1 ";
            // Id is a long, so the appended text is only digits and an optional minus sign. For
            // example, Id 15 ends the statement with "where id=15".
            sqlstr += " where id=" + Id.ToString();

            // The increment is computed by the database from the stored clicks value, not from a
            // value read earlier. The method returns whatever ExecuteSqlCommand returns.
            return WriteContext.ExecuteSqlCommand(sqlstr, null);

        }

    }
}
