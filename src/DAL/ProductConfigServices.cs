/*
 * Maps the ProductConfig entity to its database table through the Entity Framework model builder
 * and offers static insert, update, delete and lookup helpers for it. Writes go through
 * WriteContext and reads through GetAllList, both inherited from the base service class.
 * ModelCreating must already have built the mapping before these helpers can reach the table.
 */
using Lanravia.Enum;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.DAL;

namespace Lanravia.DAL
{
   public class ProductConfigServices : MySystemData.MySystemDataServiceBase<ProductConfig>
   {
      #region 基本方法
      /// <summary>
      /// The name is the lowercased type name, so the table is called "productconfig";
      /// ModelCreating uses this same value in ToTable.
      /// </summary>
      public static string TableName()
      {
         return typeof(ProductConfig).Name.ToLower();
      }
      /// <summary>
      /// Declares ID as the key and sets each column's length and default value; the model builder
      /// calls this while it builds the mapping.
      /// </summary>
      public override void ModelCreating(System.Data.Entity.DbModelBuilder builder)
      {
         builder.Entity<ProductConfig>().ToTable(TableName());
         builder.Entity<ProductConfig>().HasKey(m => m.ID);
         builder.Entity<ProductConfig>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
         builder.Entity<ProductConfig>().Property(m => m.WebInfoChannelTypeId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
         builder.Entity<ProductConfig>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.DoNetControl).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
         builder.Entity<ProductConfig>().Property(m => m.Pid).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
         builder.Entity<ProductConfig>().Property(m => m.Param).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.DefaultValue).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
         builder.Entity<ProductConfig>().Property(m => m.OnShow).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.IsDisplay).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
         builder.Entity<ProductConfig>().Property(m => m.IsDisabled).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
         builder.Entity<ProductConfig>().Property(m => m.IsRequired).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
         builder.Entity<ProductConfig>().Property(m => m.FormValidType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
         builder.Entity<ProductConfig>().Property(m => m.MinLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.MaxLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.LengthError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
         // ValidList is the only property here without IsRequired, so it is the one column mapped
         // as nullable.
         builder.Entity<ProductConfig>().Property(m => m.ValidList).IsUnicode(IsUnicode).HasEnumColumnType().HasDefaultValue(0);
         builder.Entity<ProductConfig>().Property(m => m.ValidError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
         builder.Entity<ProductConfig>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
         builder.Entity<ProductConfig>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);

         // Ties WebInfoChannelTypeId to a required WebInfoChannelType; with cascade on, deleting a
         // channel type row also deletes the config rows that point to it.
         builder.Entity<ProductConfig>()
             .HasRequired(x => x.WebInfoChannelType)
             .WithMany()
             .HasForeignKey(f => f.WebInfoChannelTypeId)
             .WillCascadeOnDelete(true);
      }
      /// <summary>
      /// Keys repeat the property names mapped in ModelCreating, and only ID is flagged true,
      /// matching the key declared by HasKey.
      /// </summary>
      public static Dictionary<string, bool> GetDataColumn()
      {
         return new Dictionary<string, bool>
         {
            { "ID", true },{ "WebInfoChannelTypeId", false },{ "Name", false },{ "Title", false }
            ,{ "DoNetControl", false },{ "Pid", false },{ "Param", false },{ "DefaultValue", false },{ "OnShow", false },{ "IsDisplay", false }
            ,{ "IsDisabled", false },{ "IsRequired", false },{ "FormValidType", false },{ "MinLength", false },{ "MaxLength", false },{ "LengthError", false }
            ,{ "ValidList", false },{ "ValidError", false },{ "AddTime", false },{ "AddIp", false },
         };
      }


      /// <summary>
      /// Returns model.ID as it stands after InsertEntity reports success, or -1 when the insert
      /// fails, so callers should check for -1 before using the result as an ID.
      /// </summary>
      public static long Insert(ProductConfig model)
      {
         if (WriteContext.InsertEntity(model))
            return model.ID;
         else
            return -1;
      }
      /// <summary>
      /// Returns the result of WriteContext.InsertListEntity directly, so unlike Insert it gives
      /// back no IDs.
      /// </summary>
      public static bool InsertList(IList<ProductConfig> list)
      {
         return WriteContext.InsertListEntity(list);

      }

      public static bool Update(ProductConfig model)
      {
         return WriteContext.UpdateEntity(model);
      }


      /// <summary>
      /// Deletes through a predicate on ID rather than a loaded entity, so no read of the row is
      /// needed first.
      /// </summary>
      public static bool DeletebyId(long id)
      {
         return WriteContext.DeleteEntity<ProductConfig>(model => model.ID == id);

      }
      public static bool DeleteList(IList<long> idlist)
      {
         // Uses the same predicate delete as DeletebyId, matching every row whose ID appears in
         // idlist.
         return WriteContext.DeleteEntity<ProductConfig>(model => idlist.Contains(model.ID));
      }

      /// <summary>
      /// Passes 1, an ID filter, ordering by ID and false to GetAllList, then returns the first
      /// element, or null when the result is null or empty.
      /// </summary>
      public static ProductConfig GetModelbyId(long Id)
     {
        var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
        if (list != null&& list.Count>0)
        {
           return list[0];
        }
        return null;
     }
      #endregion


   }
}
