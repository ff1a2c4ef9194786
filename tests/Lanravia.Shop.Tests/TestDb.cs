using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.IO;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 每个测试用一个新的 SQLite 文件
    /// </summary>
    public static class TestDb
    {
        public static string Fresh()
        {
            var file = Path.Combine(Path.GetTempPath(), "lanravia-test-" + Guid.NewGuid().ToString("N") + ".db");
            DataModel.ConnectionString = "Data Source=" + file;
            DataModel.CreateTables();
            CacheHelper.RemoveStart("");
            return file;
        }

        /// <summary>
        /// 插入一个栏目
        /// </summary>
        public static Channel Channel(long webId, long typeId = 1)
        {
            var c = new Channel { WebInfoId = webId, WebInfoChannelTypeId = typeId, Title = "channel" + webId, Status = true };
            MySystemDataServiceBase<Channel>.WriteContext.InsertEntity(c);
            return c;
        }
    }
}
