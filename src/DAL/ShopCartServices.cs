/*
 * Maps the shopping-cart entity to a database table and wraps its basic persistence. ModelCreating
 * sets the table name, key, column constraints, defaults and two indexes. The static helpers pass
 * entities or filter expressions to WriteContext for inserts, updates and deletes, and read a
 * single row through GetAllList from the base class. The table name is resolved through
 * ChannelTypeManager on each call, so the mapping and the delete statement built by GetDeleteShop
 * use the same name. GetDataColumn lists the column names paired with a flag.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.Data;

using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 购物车
    /// </summary>    
    public class ShopCartServices : MySystemDataServiceBase<ShopCart>
    {
        #region 表配置

        /// <summary>
        /// 表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // The name is looked up by the entity type's name on every call rather than being
            // cached in a field.
            return ChannelTypeManager.GetTable(typeof(ShopCart).Name);
        }
        #region OnModelCreating(EF Code first重写属性)
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="builder">构建器</param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Uses TableName so the mapped table is the same one that GetDeleteShop targets.
            builder.Entity<ShopCart>().ToTable(TableName());//表名
            builder.Entity<ShopCart>().HasKey(m => m.ID);
            #region 重写列属性
            // Every column shares the base class's IsUnicode setting. Text columns default to
            // ColumnType_LimitText and AddTime defaults to ColumnType_DateTime.
            builder.Entity<ShopCart>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<ShopCart>().Property(m => m.UserId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ShopCart>().Property(m => m.ProductId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // ProductTitle and Image allow 200 characters; Sku, Value, Title and AddIp allow 50.
            builder.Entity<ShopCart>().Property(m => m.ProductTitle).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShopCart>().Property(m => m.Sku).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShopCart>().Property(m => m.Value).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShopCart>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ShopCart>().Property(m => m.Image).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // Precision 10 with scale 2 leaves eight digits before the decimal point, so the
            // largest price is 99999999.99.
            builder.Entity<ShopCart>().Property(m => m.FirstPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShopCart>().Property(m => m.FirstMarketPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShopCart>().Property(m => m.Price).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShopCart>().Property(m => m.MarketPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(10, 2).HasDefaultValue(0);
            builder.Entity<ShopCart>().Property(m => m.Number).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ShopCart>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ShopCart>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            #endregion
            //索引
            builder.Entity<ShopCart>().HasIndex(m => m.UserId);
            // These indexes cover UserId and Sku, two of the columns that GetDeleteShop filters
            // on.
            builder.Entity<ShopCart>().HasIndex(m => m.Sku);
        }
        #endregion

        #region 表属性和默认搜索限制字段
        /// <summary>
        /// 表属性和默认搜索限制字段
        /// </summary>
        /// <returns>表数据列对应属性</returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // The keys match the ShopCart property names. ID is the only entry flagged true; every
            // other column is false.
            return new Dictionary<string, bool>
            {
                {"ID",true}
                ,{"UserId",false}
                ,{"ProductId",false}
                ,{"ProductTitle",false}
                ,{"Sku",false}
                ,{"Value",false}
                ,{"Title",false}
                ,{"Image",false}
                ,{"FirstPrice",false}
                ,{"FirstMarketPrice",false}
                ,{"Price",false}
                ,{"MarketPrice",false}
                ,{"Number",false}
                ,{"AddTime",false}
                ,{"AddIp",false}
            };
        }
        #endregion
        #endregion

        #region DataExe执行语句
        #region 插入一条数据
        /// <summary>
        /// 插入一条数据
        /// </summary>
        /// <param name="model">添加对象</param>
        /// <returns>返回添加成功的Id</returns>
        public static long Insert(ShopCart model)
        {
            // On success this returns model.ID as it stands after InsertEntity. On failure it
            // returns -1, so callers should test for -1 rather than for zero.
            if (WriteContext.InsertEntity(model))//插入实体
            {
                return model.ID;
            }
            return -1;
        }
        #endregion
        #region 批量插入数据
        /// <summary>
        /// 批量插入记录
        /// </summary>
        /// <param name="list">插入的集合</param>
        /// <returns>true or false</returns>
        public static bool InsertList(IList<ShopCart> list)
        {
            // The single result covers the whole list, so a false value does not say which item
            // failed.
            return WriteContext.InsertListEntity(list);
        }
        #endregion
        #region 修改一条数据
        /// <summary>
        /// 修改一条数据
        /// </summary>
        /// <param name="model">修改对象</param>
        /// <returns>true or false</returns>
        public static bool Update(ShopCart model)
        {
            // The entity is passed straight to WriteContext, and its success flag is returned
            // unchanged.
            return WriteContext.UpdateEntity(model);
        }
        #endregion
        #region 批量修改编辑数据
        /// <summary>
        /// 批量修改编辑数据
        /// </summary>
        /// <param name="list">修改的集合</param>
        /// <returns>true or false</returns>
        public static bool UpdateList(IList<ShopCart> list)
        {
            return WriteContext.UpdateListEntity(list);
        }
        #endregion

        #region 获取删除语句
        /// <summary>
        /// 获取按条件删除购物车记录的执行语句
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="productId">产品ID</param>
        /// <param name="sku">Sku的sha1编码</param>
        /// <param name="number">数量</param>
        /// <returns>删除执行语句</returns>
        public static DataExeHelper GetDeleteShop(long userId, long productId, string sku, long number)
        {
            // This builds the delete statement without running it. Because the four conditions are
            // joined with And, a row matches only when its user, product, SKU and quantity all
            // equal the arguments. For example, userId 5, productId 9 and number 2 leave a row
            // with quantity 3 untouched.
            return WriteContext.GetDelete(TableName(), new List<DataExeWhereParam>
            {
                new DataExeWhereParam("UserId",userId),
                new DataExeWhereParam("ProductId",productId),
                new DataExeWhereParam("Sku",sku),
                new DataExeWhereParam("number",number)
            }, DataExeCompare.And, -1);
        }
        #endregion
        #region 一条删除或者批量删除数据
        /// <summary>
        /// 一条删除或者批量删除数据
        /// </summary>
        /// <param name="id">删除ID</param>
        /// <returns>true or false</returns>
        public static bool DeletebyId(long id)
        {
            // The id is captured in an expression, so the condition reaches WriteContext as a
            // predicate rather than as a loaded entity.
            Expression<Func<ShopCart, bool>> filter = model => model.ID == id;
            return WriteContext.DeleteEntity(filter);
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="idlist">ID的集合</param>
        /// <returns>True or false</returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // An empty idlist makes the predicate false for every row, so no rows match.
            Expression<Func<ShopCart, bool>> filter = model => idlist.Contains(model.ID);
            return WriteContext.DeleteEntity(filter);
        }
        #endregion
        #endregion
        #region ReaderEntity读取实体
        #region 按照条件获取一条数据
        /// <summary>
        /// 按照条件获取一条数据
        /// </summary>
        /// <param name="Id">ID</param>
        /// <returns>对象</returns>
        public static ShopCart GetModelbyId(long Id)
        {
            // Passes 1, a filter on the given ID, and ID as the ordering key to GetAllList. Only
            // the first element of the result is used.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null or empty result leads to a null return, so callers get null for an ID that
            // matches no row.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        #endregion
        #endregion
    }
}
