/*
 * Provides the data access layer for the ShopConfig entity on top of MySystemDataServiceBase.
 * ModelCreating tells the Entity Framework model builder which table the entity maps to and which
 * column rules apply. GetDataColumn lists the same column names and marks the primary key. The
 * static Insert, Update and delete methods hand their work to WriteContext. GetModelbyId reads one
 * record back through the inherited GetAllList.
 */
using Lanravia;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.DAL
{
    public class ShopConfigServices : MySystemDataServiceBase<ShopConfig>
    {
        /// <summary>
        /// The table name is the lowercased CLR type name, so ShopConfig gives "shopconfig".
        /// ModelCreating uses this name, so renaming the class also changes the table it maps to.
        /// </summary>
        public static string TableName()
        {
            return (typeof(ShopConfig).Name).ToLower();
        }
        /// <summary>
        /// 实体类与表对应
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Every property rule below is attached to this one entity mapping, and each rule
            // repeats the same IsUnicode flag from MyDataHelperAbstract.
            builder.Entity<ShopConfig>().ToTable(ShopConfigServices.TableName());
            //主键
            builder.Entity<ShopConfig>().HasKey(m => m.ID);
            // ID is the only key column and it is required, so every row must carry one.
            builder.Entity<ShopConfig>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            //自定义长测试类型
            builder.Entity<ShopConfig>().Property(m => m.TopTips).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(ShopConfigServices.ColumnType_LongText);
            //自定义限制长度字符串类型
            builder.Entity<ShopConfig>().Property(m => m.CurrencySymbol).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(20)
                .HasDefaultValue(ShopConfigServices.ColumnType_LimitText);
             // The count and day columns, such as MaxAddress, MaxShopNumber, AutoClose and
             // RateDay, default to 0. The flag columns, such as IsLoginBuy, IsBill and IsRate,
             // default to false.
             builder.Entity<ShopConfig>().Property(m => m.MaxAddress).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
             builder.Entity<ShopConfig>().Property(m => m.MaxShopNumber).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
            //自定义长测试类型
            builder.Entity<ShopConfig>().Property(m => m.Payment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(ShopConfigServices.ColumnType_LongText);
            //自定义长测试类型
            builder.Entity<ShopConfig>().Property(m => m.ShippingAndReturns).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(ShopConfigServices.ColumnType_LongText);
            builder.Entity<ShopConfig>().Property(m => m.IsLoginBuy).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(false);
            builder.Entity<ShopConfig>().Property(m => m.IsBill).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(false);
            builder.Entity<ShopConfig>().Property(m => m.IsBillMustWithShip).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(false);
            builder.Entity<ShopConfig>().Property(m => m.AutoClose).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
            builder.Entity<ShopConfig>().Property(m => m.AutoReceiptDay).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
            builder.Entity<ShopConfig>().Property(m => m.IsRate).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(false);
            builder.Entity<ShopConfig>().Property(m => m.RateImageCount).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
            builder.Entity<ShopConfig>().Property(m => m.AutoAfterSale).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
            builder.Entity<ShopConfig>().Property(m => m.RateDay).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(0);
            // AddTime and LastTime use the same date-time marker as their default. The IP columns
            // below use the limited-text marker with a 50-character cap.
            builder.Entity<ShopConfig>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(ShopConfigServices.ColumnType_DateTime);
            builder.Entity<ShopConfig>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50)
                .HasDefaultValue(ShopConfigServices.ColumnType_LimitText);
            builder.Entity<ShopConfig>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired()
                .HasDefaultValue(ShopConfigServices.ColumnType_DateTime);
            builder.Entity<ShopConfig>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50)
                .HasDefaultValue(ShopConfigServices.ColumnType_LimitText);
        }
        /// <summary>
        /// 设置该类的标记以及该类是否为编号
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Keys must match the property names mapped in ModelCreating. Only ID is marked true.
            // Add throws ArgumentException if the same name is added twice, so each column may
            // appear only once.
            Dictionary<string, bool> dataColumn = new Dictionary<string, bool>();//true为主键且为自动增长
           dataColumn.Add("ID", true);
    dataColumn.Add("TopTips", false);
           dataColumn.Add("MaxShopNumber", false);
           dataColumn.Add("MaxAddress", false);
           dataColumn.Add("CurrencySymbol", false);
    dataColumn.Add("Payment", false);
    dataColumn.Add("ShippingAndReturns", false);
    dataColumn.Add("IsLoginBuy", false);
    dataColumn.Add("IsBill", false);
    dataColumn.Add("IsBillMustWithShip", false);
           dataColumn.Add("AutoClose", false);
           dataColumn.Add("AutoReceiptDay", false);
    dataColumn.Add("IsRate", false);
           dataColumn.Add("RateImageCount", false);
           dataColumn.Add("RateDay", false);
           dataColumn.Add("AutoAfterSale", false);
           dataColumn.Add("AddTime", false);
    dataColumn.Add("AddIp", false);
           dataColumn.Add("LastTime", false);
    dataColumn.Add("LastIp", false);
        return dataColumn;
        }
        /// <summary>
        /// 新增加数据记录
        /// </summary>
        /// <param name="model">model参数实例</param>
        /// <returns>返回新记录的编号</returns>
        public static long Insert(ShopConfig model)
        {
            // On success this returns whatever ID the model holds after InsertEntity runs. If
            // InsertEntity returns false, it returns -1, so callers can test for a value below
            // zero.
            return WriteContext.InsertEntity<ShopConfig>(model) ? model.ID : -1;
        }
        /// <summary>
        /// 更新数据记录
        /// </summary>
        /// <param name="model">model参数实例</param>
        /// <returns>bool</returns>
        public static bool Update(ShopConfig model)
        {
           // The bool from UpdateEntity is passed straight through, and nothing is checked here
           // first.
           return WriteContext.UpdateEntity<ShopConfig>(model);
        }
        /// <summary>
        /// 根据Id删除记录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>bool</returns>
        public static bool DeletebyId(long id)
        {
            // The delete is described as a predicate on ID rather than by loading the entity
            // first.
            return WriteContext.DeleteEntity<ShopConfig>(model => model.ID == id);
        }
        /// <summary>
        /// 根据数组pIdlist集合批量删除记录
        /// </summary>
        /// <param name="idlist">编号集合</param>
        /// <returns>bool</returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // The idlist collection is captured inside the expression, so the rows matched are
            // those whose ID appears in it when WriteContext runs the predicate.
            return WriteContext.DeleteEntity<ShopConfig>(model => idlist.Contains(model.ID));
        }


        #region 获取相关数据实体model方法

        /// <summary>
        /// 根据条件，获取某条实体类的信息结果
        /// </summary>
        /// <param name="Id">编号</param>
        /// <returns>ShopConfig</returns>
        public static ShopConfig GetModelbyId(long Id)
        {
            // GetAllList is called with 1 and an ID predicate, and only the first element of its
            // result is used.
            var list = GetAllList(1, model => model.ID == Id);
            // Both a null list and an empty list lead to a null return, so callers must check for
            // null before they use the result.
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



    }
}
