/*
 * Starts the application in a fixed order. Routes are registered first. Tables are created before
 * the seed file is applied, so the seed has tables to write into. The job runner starts last.
 */
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Lanravia
{
    /// <summary>
    /// 应用程序入口：注册路由，建表与初始数据，启动定时任务
    /// </summary>
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            // The API routes go into the route table ahead of the MVC routes registered on the
            // next line.
            GlobalConfiguration.Configure(RegisterApiRoutes);
            RegisterRoutes(RouteTable.Routes);
            //创建缺少的表，空数据库写入初始数据
            MySystemData.DataModel.CreateTables();
            MySystemData.DataSeed.Apply(Server.MapPath("~/App_Data/seed.json"));
            //定时任务（间隔秒数 appSettings 的 Job.Interval）
            int.TryParse(System.Configuration.ConfigurationManager.AppSettings["Job.Interval"], out var interval);
            // A missing, non-numeric, zero or negative Job.Interval leaves interval at 0 or below,
            // which falls back to 60 seconds; e.g. "30" gives 30 s and "abc" gives 60 s.
            MySubmitJobRunner.Start(System.TimeSpan.FromSeconds(interval > 0 ? interval : 60));
        }

        /// <summary>
        /// 后台接口：/api/{webId}/{controller}/{action}/{webInfoChannelTypeId}；公共接口 /api/web/{action}；上传 /selectapi/{webId}/Upload
        /// </summary>
        public static void RegisterApiRoutes(HttpConfiguration config)
        {
            //[Serializable] 的 DTO 也按属性名输出 JSON（不输出字段）
            ((Newtonsoft.Json.Serialization.DefaultContractResolver)config.Formatters.JsonFormatter.SerializerSettings.ContractResolver).IgnoreSerializableAttribute = true;
            // This route cannot collide with ManagerApi, because ManagerApi requires a numeric
            // webId and "web" never matches it.
            config.Routes.MapHttpRoute("WebApi", "api/web/{action}", new { controller = "WebApi" });
            config.Routes.MapHttpRoute("SelectApi", "selectapi/{webId}/{action}", new { controller = "SelectApi" }, new { webId = @"\d+" });
            // webInfoChannelTypeId may be omitted: api/3/Orders/List gives webId 3, controller
            // Orders and action List.
            config.Routes.MapHttpRoute("ManagerApi", "api/{webId}/{controller}/{action}/{webInfoChannelTypeId}",
                new { webInfoChannelTypeId = RouteParameter.Optional }, new { webId = @"\d+" });
        }

        /// <summary>
        /// 前台商城与后台页面：/{webId}/{controller}/{action}/{webInfoChannelTypeId}
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            //前台商城：栏目地址模板 /shop/{action}/{channelId}/{articleId}，站点为 appSettings 的 Shop.WebId
            routes.MapRoute("Shop", "shop/{action}/{channelId}/{articleId}",
                new { controller = "Shop", articleId = UrlParameter.Optional, webId = System.Configuration.ConfigurationManager.AppSettings["Shop.WebId"] ?? "1" },
                new { channelId = @"\d+" });
            // Shop.WebId is read once, when the routes are registered, and defaults to "1". This
            // route needs a numeric first segment, so shop/... addresses never reach it.
            routes.MapRoute("Manager", "{webId}/{controller}/{action}/{webInfoChannelTypeId}",
                new { webInfoChannelTypeId = UrlParameter.Optional }, new { webId = @"\d+" });
        }
    }
}
