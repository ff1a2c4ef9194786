/*
 * Maps the UserOrder entity to its table and builds the write commands for an order's lifecycle:
 * creation, rating, refund and delete. ModelCreating and GetDataColumn describe the same columns
 * twice, once as schema and once as the column list for insert commands, so a column added to one
 * usually has to be added to the other. Insert, Rate, Refund and RefundUpdate each collect a list
 * of DataExeHelper commands, including ones built by the item, SKU, product, cart and file
 * services. They then hand that whole list to a single WriteContext.ExecuteNonQuery call and
 * report only the outcome of that call.
 */
using Lanravia.Models;
using System;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.Enum;
using System.Collections.Generic;
using Lanravia.Data;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    //服务器端代码文件
    public partial class UserOrderServices : MySystemDataServiceBase<UserOrder>
    {
        /// <summary>
        /// Every command in this class gets its table name from here, so the mapped table and the
        /// generated insert and update statements always point at the same table. The name is
        /// looked up from ChannelTypeManager by the type name "UserOrder", not hard-coded.
        /// </summary>
        public static string TableName()
        {
            // The lookup key is typeof(UserOrder).Name, so renaming the model class changes the
            // key passed to GetTable even when the table itself stays the same.
            return ChannelTypeManager.GetTable(typeof(UserOrder).Name);
        } 

        /// <summary>
        /// 创建数据表模型
        /// </summary>
        public override void ModelCreating(System.Data.Entity.DbModelBuilder builder)
        {
            //创建数据表模型
            builder.Entity<UserOrder>().ToTable(TableName());

            //数据表主键
            builder.Entity<UserOrder>()
                .HasKey(m => m.ID);

            // Each column below is marked required and given a default through HasDefaultValue.
            // Text columns take ColumnType_LimitText and HasMaxLength, with Marks taking
            // ColumnType_LongText. Time columns take ColumnType_DateTime, numbers take 0 and flags
            // take false, so no column is left nullable.
            builder.Entity<UserOrder>()
                .Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<UserOrder>()
                .Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // The max lengths here (200 for Email, 50 for names, 1000 for street) should match
            // whatever the UI and model validate. A longer value will not fit the column.
            builder.Entity<UserOrder>()
                .Property(m => m.Email).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.FirstName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.LastName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.StreetAddress).IsUnicode(IsUnicode).IsRequired().HasMaxLength(1000).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.CountryID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.ProvinceID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.Country).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.Province).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.City).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.ZipCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.PhoneCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.Phone).IsUnicode(IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
            // The Bill* block repeats the shipping address fields with the same lengths, so both
            // addresses keep the same limits when one is copied into the other.
            builder.Entity<UserOrder>()
                .Property(m => m.IsBill).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.IsBillDifferent).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.BillStreetAddress).IsUnicode(IsUnicode).IsRequired().HasMaxLength(1000).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.BillCountryID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.BillProvinceID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.BillCountry).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.BillProvince).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.BillCity).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.BillZipCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.BillPhoneCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(10).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.BillPhone).IsUnicode(IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.Notes).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // Marks is the only text column without HasMaxLength and defaults to
            // ColumnType_LongText instead of ColumnType_LimitText.
            builder.Entity<UserOrder>()
                .Property(m => m.Marks).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<UserOrder>()
                .Property(m => m.Subscribe).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.SaveAddress).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            // Precision (18, 2) keeps two digits after the point and at most 16 before it. The
            // same setting is used for every money column: ProductPrice, ShipPrice, TotalPrice,
            // Price, PayPrice and ReturnPrice.
            builder.Entity<UserOrder>()
                .Property(m => m.ProductPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.ShipPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.TotalPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.Price).IsUnicode(IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.CurrencySymbol).IsUnicode(IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.PayPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.ProductCount).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // Status is stored through HasEnumColumnType, and a new row defaults to
            // UserOrderStatus.待支付 when no value is written.
            builder.Entity<UserOrder>()
                .Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(UserOrderStatus.待支付);
            builder.Entity<UserOrder>()
                .Property(m => m.HasReturn).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.ReturnPrice).IsUnicode(IsUnicode).IsRequired().HasPrecision(18, 2).HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.CloseReason).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.IsShip).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.ShipChannel).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.ShipNo).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.IsRate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.SellerServiceRate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.LogisticsRate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // AddTime, PayTime, ShipTime, ReceivingTime, RateTime and LastTime are all required,
            // so the later stages still get a ColumnType_DateTime default before they happen.
            builder.Entity<UserOrder>()
                .Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserOrder>()
                .Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.IsPay).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.PayConfigID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserOrder>()
                .Property(m => m.PayName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.PayTradeNo).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserOrder>()
                .Property(m => m.PayTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserOrder>()
                .Property(m => m.ShipTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserOrder>()
                .Property(m => m.HasReceived).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserOrder>()
                .Property(m => m.ReceivingTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserOrder>()
                .Property(m => m.RateTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserOrder>()
                .Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);

            //一对多数据关系映射
            builder.Entity<UserOrder>()
                .HasMany(m => m.UserOrderItemList)
                .WithRequired()
                .HasForeignKey(x => x.UserOrderID)
                .WillCascadeOnDelete(true);
        }

        /// <summary>
        /// Builds the column list passed to GetInsert in Insert. The keys are UserOrder properties,
        /// and only ID is flagged true, the same flag the update lists below mark as the index.
        /// UserOrderItemList is absent, so child items are never written through this list.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            //查询的全部列
            return(new Dictionary<string, bool>())
                .AddProperty<UserOrder>(m => m.ID, true)
                .AddProperty<UserOrder>(m => m.UserID)
                .AddProperty<UserOrder>(m => m.Email)
                .AddProperty<UserOrder>(m => m.FirstName)
                .AddProperty<UserOrder>(m => m.LastName)
                .AddProperty<UserOrder>(m => m.StreetAddress)
                .AddProperty<UserOrder>(m => m.CountryID)
                .AddProperty<UserOrder>(m => m.ProvinceID)
                .AddProperty<UserOrder>(m => m.Country)
                .AddProperty<UserOrder>(m => m.Province)
                .AddProperty<UserOrder>(m => m.City)
                .AddProperty<UserOrder>(m => m.ZipCode)
                .AddProperty<UserOrder>(m => m.PhoneCode)
                .AddProperty<UserOrder>(m => m.Phone)
                .AddProperty<UserOrder>(m => m.IsBill)
                .AddProperty<UserOrder>(m => m.IsBillDifferent)
                .AddProperty<UserOrder>(m => m.BillStreetAddress)
                .AddProperty<UserOrder>(m => m.BillCountryID)
                .AddProperty<UserOrder>(m => m.BillProvinceID)
                .AddProperty<UserOrder>(m => m.BillCountry)
                .AddProperty<UserOrder>(m => m.BillProvince)
                .AddProperty<UserOrder>(m => m.BillCity)
                .AddProperty<UserOrder>(m => m.BillZipCode)
                .AddProperty<UserOrder>(m => m.BillPhoneCode)
                .AddProperty<UserOrder>(m => m.BillPhone)
                .AddProperty<UserOrder>(m => m.Notes)
                .AddProperty<UserOrder>(m => m.Marks)
                .AddProperty<UserOrder>(m => m.Subscribe)
                .AddProperty<UserOrder>(m => m.SaveAddress)
                .AddProperty<UserOrder>(m => m.ProductPrice)
                .AddProperty<UserOrder>(m => m.ShipPrice)
                .AddProperty<UserOrder>(m => m.TotalPrice)
                .AddProperty<UserOrder>(m => m.Price)
                .AddProperty<UserOrder>(m => m.CurrencySymbol)
                .AddProperty<UserOrder>(m => m.PayPrice)
                .AddProperty<UserOrder>(m => m.ProductCount)
                .AddProperty<UserOrder>(m => m.Status)
                .AddProperty<UserOrder>(m => m.HasReturn)
                .AddProperty<UserOrder>(m => m.ReturnPrice)
                .AddProperty<UserOrder>(m => m.CloseReason)
                .AddProperty<UserOrder>(m => m.IsShip)
                .AddProperty<UserOrder>(m => m.ShipChannel)
                .AddProperty<UserOrder>(m => m.ShipNo)
                .AddProperty<UserOrder>(m => m.IsRate)
                .AddProperty<UserOrder>(m => m.SellerServiceRate)
                .AddProperty<UserOrder>(m => m.LogisticsRate)
                .AddProperty<UserOrder>(m => m.RateTime)
                .AddProperty<UserOrder>(m => m.AddTime)
                .AddProperty<UserOrder>(m => m.AddIp)
                .AddProperty<UserOrder>(m => m.IsPay)
                .AddProperty<UserOrder>(m => m.PayConfigID)
                .AddProperty<UserOrder>(m => m.PayName)
                .AddProperty<UserOrder>(m => m.PayTradeNo)
                .AddProperty<UserOrder>(m => m.PayTime)
                .AddProperty<UserOrder>(m => m.ShipTime)
                .AddProperty<UserOrder>(m => m.HasReceived)
                .AddProperty<UserOrder>(m => m.ReceivingTime)
                .AddProperty<UserOrder>(m => m.LastTime)
                ;

        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        public static bool Update(UserOrder model)
        {
            //执行修改
            return WriteContext.UpdateEntity<UserOrder>(model);
        }

        /// <summary>
        /// 修改一个数据列表
        /// </summary>
        public static bool UpdateList(IList<UserOrder> list)
        {
            //执行修改
            return WriteContext.UpdateListEntity(list);
        }

        /// <summary>
        /// 根据id删除一条数据
        /// </summary>
        public static bool DeletebyId(Int64 id)
        {
            // Deletes by predicate, not by loading the row first. Items attached through
            // UserOrderItemList are mapped with WillCascadeOnDelete(true) in ModelCreating.
            return WriteContext.DeleteEntity<UserOrder>(model => model.ID == id);
        }

        /// <summary>
        /// 根据列表删除多条数据
        /// </summary>
        public static bool DeleteList(IList<Int64> idlist)
        {
            // The predicate tests membership in idlist, so duplicate IDs make no difference. An
            // empty list is false for every row, so by the predicate's own logic it matches
            // nothing.
            return WriteContext.DeleteEntity<UserOrder>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 根据id获取一条数据
        /// </summary>
        public static UserOrder GetModelbyId(Int64 Id)
        { 
            // The row is fetched through GetAllList with 1, an ID filter and ID ordering, and the
            // first entry of the returned list is used.
            IList<UserOrder> list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null or empty list, which happens when no order has this ID, gives null instead of
            // an exception, so callers must check for null.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 增加一条数据，返回ID
        /// </summary>
        public static Int64 Insert(UserOrder model)
        {
            // Every statement for the new order collects here and runs in the single
            // ExecuteNonQuery call at the end. Nothing reaches the database before that call.
            List<DataExeHelper> exes = new List<DataExeHelper>();
            //订单主键回传参数
            string primaryKey = WriteContext.GetPlaceholder("UserOrderID");

            // primaryKey is the placeholder named "UserOrderID" that WriteContext hands back for
            // this insert. The order row's insert carries it, and after execution the new ID is
            // read back from the result under the same name.
            exes.Add(WriteContext.GetInsert<UserOrder>(TableName(), model, GetDataColumn(), primaryKey));

            //新增订单明细
            if (model.UserOrderItemList != null)
            {
                // For each item, four commands are queued in order: the item insert, a stock
                // change, a sale count change and, for signed-in users, a cart removal. For
                // example, an item with number 3 queues a stock change of -3 and a sale count
                // change of +3.
                foreach (UserOrderItem orderItem in model.UserOrderItemList)
                {
                    // Item inserts pass an empty placeholder, so no item ID is read back; only the
                    // order's ID is returned.
                    exes.Add(WriteContext.GetInsert<UserOrderItem>(UserOrderItemServices.TableName(), orderItem, UserOrderItemServices.GetDataColumn(), ""));

                    //减库存
                    exes.Add(ProductSkuServices.GetUpdateStock(orderItem.ProductId, orderItem.Sku, -orderItem.number));

                    //增销售量
                    exes.Add(ProductServices.GetUpdateSaleCount(orderItem.ProductId, orderItem.number));

                    //删除购物车
                    if (model.UserID > 0)
                    {
                        // Runs only when UserID is greater than 0. An order with UserID 0 never
                        // queues a cart removal.
                        exes.Add(ShopCartServices.GetDeleteShop(model.UserID, orderItem.ProductId, orderItem.Sku, orderItem.number));
                    }
                }
            }

            // Key is the success flag of the whole batch. Value holds any values read back, such
            // as the ID named by primaryKey.
            var dicRes = WriteContext.ExecuteNonQuery(exes);
            if (dicRes.Key)
            {
                // GetLongValue is given 0 as its fallback, so a successful batch that has no value
                // under primaryKey returns 0, not -1.
                return dicRes.Value.GetLongValue(primaryKey, 0);
            }
            // -1 means the batch reported failure. Callers should treat any value of 0 or less as
            // not inserted.
            return -1;
        }


        /// <summary>
        /// Records a rating in one batch: a partial update of the order, a GetUpdateRate command
        /// for each given item, and a GetUpdateRate command for each uploaded file. It returns only
        /// the batch's success flag.
        /// </summary>
        public static bool Rate(UserOrder model, IList<UserOrderItem> userOrderItems, IList<UserFiles> fileList)
        {
            List<DataExeHelper> exes = new List<DataExeHelper>();

            // Only the listed columns are written, with ID flagged true as the index. The order's
            // price, address and status columns are left untouched even if model holds other
            // values for them.
            exes.Add(WriteContext.GetUpdate<UserOrder>(TableName(), model
                ,new Dictionary<string, bool>()
                .AddProperty<UserOrder>(m => m.ID, true)//索引
                .AddProperty<UserOrder>(m => m.IsRate)
                .AddProperty<UserOrder>(m => m.SellerServiceRate)
                .AddProperty<UserOrder>(m => m.LogisticsRate)
                .AddProperty<UserOrder>(m => m.RateTime)
                .AddProperty<UserOrder>(m => m.LastTime)
                ));

            // A null userOrderItems or fileList skips that part of the batch, so the order update
            // can run alone.
            if (userOrderItems != null)
            {
                foreach (UserOrderItem userOrderItem in userOrderItems)
                {
                    exes.Add(UserOrderItemServices.GetUpdateRate(userOrderItem)); 
                }
            }

            if (fileList != null)
            {
                foreach (UserFiles userFiles in fileList)
                {
                    // Sets IsCache to false on the caller's own objects before the update command
                    // is built, so the caller sees the changed flag even if the batch later fails.
                    userFiles.IsCache = false;//取消是缓存用户上传的图片视频
                    exes.Add(UserFilesServices.GetUpdateRate(userFiles)); 
                }
            }

            // Only Key is returned, so the caller cannot tell which command in the batch failed.
            return WriteContext.ExecuteNonQuery(exes).Key; 
        }

        /// <summary>
        /// Marks an order refunded and returns stock in one batch. The order update writes Status,
        /// HasReturn, CloseReason, ReturnPrice and LastTime, and each given item adds its number
        /// back through GetRefundStock.
        /// </summary>
        public static bool Refund(UserOrder model, IList<UserOrderItem> userOrderItems)
        {
            List<DataExeHelper> exes = new List<DataExeHelper>();

            // The caller must set Status, HasReturn, CloseReason and ReturnPrice on model
            // beforehand. This method only writes those columns and does not compute them.
            exes.Add(WriteContext.GetUpdate<UserOrder>(TableName(), model
                ,new Dictionary<string, bool>()
                .AddProperty<UserOrder>(m => m.ID, true)//索引
                .AddProperty<UserOrder>(m => m.Status)
                .AddProperty<UserOrder>(m => m.HasReturn)
                .AddProperty<UserOrder>(m => m.CloseReason)
                .AddProperty<UserOrder>(m => m.ReturnPrice)
                .AddProperty<UserOrder>(m => m.LastTime)
                ));

            // A null item list updates the order without touching stock. Stock goes up by each
            // item's number, the opposite of the negative change queued in Insert.
            if (userOrderItems != null)
            {
                foreach (UserOrderItem orderItem in userOrderItems)
                {
                    //增加库存
                    exes.Add(ProductSkuServices.GetRefundStock(orderItem.ProductId, orderItem.Sku, orderItem.number));
                }
            }

            // Returns the batch's success flag only.
            return WriteContext.ExecuteNonQuery(exes).Key;
        }


        /// <summary>
        /// Writes only HasReturn, ReturnPrice and LastTime, leaving Status and stock as they are.
        /// It still goes through a one-command batch so it uses the same ExecuteNonQuery path as
        /// the other writes.
        /// </summary>
        public static bool RefundUpdate(UserOrder model)
        {
            List<DataExeHelper> exes = new List<DataExeHelper>();
            // ID is flagged true as the index, so model must carry the ID of an existing order for
            // the update to reach a row.
            exes.Add(WriteContext.GetUpdate<UserOrder>(TableName(), model
                ,new Dictionary<string, bool>()
                .AddProperty<UserOrder>(m => m.ID, true)//索引
                .AddProperty<UserOrder>(m => m.HasReturn)
                .AddProperty<UserOrder>(m => m.ReturnPrice)
                .AddProperty<UserOrder>(m => m.LastTime)
                ));

            // Reports the batch's Key flag as the result.
            return WriteContext.ExecuteNonQuery(exes).Key;
        }
    }
}
