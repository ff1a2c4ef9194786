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
        /// 站点、商品栏目类型（默认商品字段加一个“规格” SpecData 字段）和一个该类型的栏目
        /// </summary>
        public static (long webId, long typeId, Channel channel) Shop()
        {
            var web = new WebInfo { status = true };
            MySystemDataServiceBase<WebInfo>.WriteContext.InsertEntity(web);
            var type = new WebInfoChannelType { Name = "商品", ControllerName = "shop", ActionName = "product", IsSetProduct = true, TargetWebInfoId = web.ID };
            MySystemDataServiceBase<WebInfoChannelType>.WriteContext.InsertEntity(type);
            var fields = ProductConfigManager.GetConfigList(type.ID);
            fields.Add(new ProductConfig { WebInfoChannelTypeId = type.ID, Name = "SpecData", Title = "规格", DoNetControl = Enum.DoNetControl.TextArea, Pid = 1200, MinLength = "1", LengthError = "请填写规格" });
            DAL.ProductConfigServices.InsertList(fields);
            return (web.ID, type.ID, Channel(web.ID, type.ID));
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
