/*
 * Shares one running site across every class in the site collection and checks that requests reach
 * the application itself. xUnit creates SiteFixture once for the collection and disposes of it
 * after the collection's last test.
 */
using System.Net;
using Xunit;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 所有经真实站点的测试共用一个站点
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// 站点启动：经 nginx 与 fastcgi-mono-server4 到达应用
    /// </summary>
    [Collection("site")]
    public class SiteTests
    {
        readonly SiteFixture site;
        public SiteTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void UnknownController_AnswersNotFoundFromTheApplication()
        {
            // The page route returns ASP.NET's not-found text and the /api route returns the Web
            // API controller message, so both requests got through the front server into the
            // application.
            var page = site.Get("/1/NoSuch/Index");
            Assert.Equal(HttpStatusCode.NotFound, page.StatusCode);
            Assert.Contains("The resource cannot be found", page.Content.ReadAsStringAsync().Result);

            var api = site.Get("/api/1/NoSuch/Index");
            Assert.Equal(HttpStatusCode.NotFound, api.StatusCode);
            Assert.Contains("No type was found that matches the controller named 'NoSuch'", api.Content.ReadAsStringAsync().Result);
        }
    }
}
