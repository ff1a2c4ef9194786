/*
 * Seeds an empty database from a JSON file, returning false without writing once any WebInfo row
 * exists. Each top-level property names an entity type, looked up first in Lanravia.Models and
 * then in Lanravia. If a Manager class in Lanravia or Lanravia.BLL has a public Insert taking that
 * type, every row goes through it one at a time; otherwise the section's rows become insert
 * commands run in one ExecuteNonQuery call. An unknown name or a failed write throws.
 */
using Lanravia.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 初始数据：数据库为空（没有站点）时写入 App_Data/seed.json。
    /// 文件的每个属性名是实体类名，值为该实体的记录（按文件顺序写入，主键按文件给出）；
    /// 实体有管理类的 Insert（如 WebInfoChannelTypeManager，保存后发布给订阅者）时经它写入
    /// </summary>
    public static class DataSeed
    {
        public static bool Apply(string file)
        {
            if (MySystemDataServiceBase<Models.WebInfo>.GetCount() > 0) return false;
            var root = JObject.Parse(File.ReadAllText(file));
            foreach (var section in root.Properties())
            {
                var type = typeof(DataSeed).Assembly.GetType("Lanravia.Models." + section.Name) ?? typeof(DataSeed).Assembly.GetType("Lanravia." + section.Name)
                    ?? throw new InvalidOperationException("seed: 未知的实体 " + section.Name);
                var manager = (typeof(DataSeed).Assembly.GetType("Lanravia." + section.Name + "Manager") ?? typeof(DataSeed).Assembly.GetType("Lanravia.BLL." + section.Name + "Manager"))
                    ?.GetMethod("Insert", new[] { type });
                if (manager != null)
                {
                    foreach (var row in section.Value)
                        if (!Equals(manager.Invoke(null, new[] { row.ToObject(type) }), true))
                            throw new InvalidOperationException("seed: 写入 " + section.Name + " 失败");
                    continue;
                }
                var table = DataModel.Table(type);
                var columns = table.Columns.ToDictionary(c => c.Name, c => false);
                var exes = new List<DataExeHelper>();
                foreach (var row in section.Value)
                    exes.Add(MyDataHelperAbstract.WriteContext.GetInsert(table.Name, row.ToObject(type), columns, ""));
                if (!MyDataHelperAbstract.WriteContext.ExecuteNonQuery(exes).Key)
                    throw new InvalidOperationException("seed: 写入 " + section.Name + " 失败");
            }
            return true;
        }
    }
}
