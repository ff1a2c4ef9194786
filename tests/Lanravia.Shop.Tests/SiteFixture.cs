/*
 * Starts a copy of the real site through start.sh on a loopback port and gives the tests that
 * share it HTTP helpers. The constructor finds the repository root by walking up to start.sh and
 * copies src into a temporary directory. The copy gets a fresh App_Data that holds only the seed
 * and mail-template files. It rewrites Job.Interval from 60 to 1, picks a port, starts the site
 * and sends one request to / before any test runs. Dispose stops the site with the same
 * environment and deletes the temporary tree. Shell runs each command to completion and throws
 * with its combined output on a non-zero exit.
 */
using Lanravia.MySystemData;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 以 start.sh 的方式在回环端口上启动真实站点（站点目录的副本，带新的空数据库，由站点自己建表并写入初始数据），测试结束时停止
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root;
        public readonly string SiteDir;
        public readonly string BaseUrl;
        readonly string runDir;
        readonly int port;
        /// <summary>
        /// Redirects and cookies are not followed or stored, so tests can assert 302 responses and
        /// send their own Cookie header.
        /// </summary>
        public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = TimeSpan.FromMinutes(3) };

        public SiteFixture()
        {
            Root = FindRoot();
            var tmp = Path.Combine(Path.GetTempPath(), "lanravia-site-" + Guid.NewGuid().ToString("N"));
            runDir = Path.Combine(tmp, "run");
            SiteDir = Path.Combine(tmp, "site");
            Directory.CreateDirectory(tmp);
            // 复制站点文件，App_Data 另建（只带初始数据与邮件模板）
            Shell("cp", "-a " + Path.Combine(Root, "src") + " " + SiteDir);
            // Replacing App_Data drops everything the source folder holds except the two files
            // copied back, so the site starts without a database.
            Directory.Delete(Path.Combine(SiteDir, "App_Data"), true);
            Directory.CreateDirectory(Path.Combine(SiteDir, "App_Data"));
            foreach (var f in new[] { "seed.json", "EmailTemplates.json" })
                File.Copy(Path.Combine(Root, "src", "App_Data", f), Path.Combine(SiteDir, "App_Data", f));
            // 定时任务每秒执行一次
            var config = Path.Combine(SiteDir, "Web.config");
            // The replace needs the element text to match exactly; any other spelling leaves the
            // interval at 60.
            var text = File.ReadAllText(config).Replace("<add key=\"Job.Interval\" value=\"60\" />", "<add key=\"Job.Interval\" value=\"1\" />");
            File.Delete(config);
            File.WriteAllText(config, text);
            // The port falls in 18000–18999, and start.sh also receives port + 1000, in
            // 19000–19999, as the FastCGI port.
            port = 18000 + new Random().Next(1000);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            Run("");
            // This first request waits until the started site answers; its response is not
            // checked.
            Get("/");
        }

        static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir);
            return dir ?? throw new InvalidOperationException("start.sh not found");
        }

        static string Shell(string file, string args, IDictionary<string, string> env = null, string cwd = null)
        {
            // Output is redirected so that it can be returned or included in the error, and the
            // working directory defaults to /.
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = cwd ?? "/" };
            foreach (var e in env ?? new Dictionary<string, string>()) psi.EnvironmentVariables[e.Key] = e.Value;
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException(file + " " + args + " failed: " + output);
                return output;
            }
        }

        void Run(string arg)
        {
            // Every call, start or stop, passes the same port, run and site directories, so stop
            // targets the instance that was started.
            Shell("bash", "start.sh " + arg, new Dictionary<string, string>
            {
                { "NO_BUILD", "1" }, { "PORT", port.ToString() }, { "FCGI_PORT", (port + 1000).ToString() }, { "RUN_DIR", runDir }, { "SITE_DIR", SiteDir },
            }, Root);
        }

        /// <summary>
        /// 测试进程直接读写站点的数据库（检查任务留下的数据）
        /// </summary>
        public void UseSiteDatabase()
        {
            // From here the test process's data layer opens the site's database file instead of
            // its own.
            DataModel.ConnectionString = "Data Source=" + Path.Combine(SiteDir, "App_Data", "Lanravia.db");
            // CacheHelper.RemoveStart is called with an empty prefix so that cached data from the
            // previous database is not reused.
            CacheHelper.RemoveStart("");
        }

        public HttpResponseMessage Get(string path, string cookie = null)
        {
            // The leading slash is trimmed because BaseUrl already ends with one.
            var request = new HttpRequestMessage(HttpMethod.Get, BaseUrl + path.TrimStart('/'));
            if (cookie != null) request.Headers.Add("Cookie", cookie);
            // Blocks on the async send, so each helper returns only when the response has arrived.
            return Client.SendAsync(request).Result;
        }

        public string Page(string path) => Get(path).Content.ReadAsStringAsync().Result;

        /// <summary>
        /// 以表单提交到接口，返回 ResultModel
        /// </summary>
        public JObject Post(string path, params (string key, object value)[] form)
        {
            var fields = new List<KeyValuePair<string, string>>();
            // Values are converted with the invariant culture, so decimals are sent with a dot
            // whatever the test machine's culture.
            foreach (var f in form) fields.Add(new KeyValuePair<string, string>(f.key, Convert.ToString(f.value, System.Globalization.CultureInfo.InvariantCulture)));
            var response = Client.PostAsync(BaseUrl + path.TrimStart('/'), new FormUrlEncodedContent(fields)).Result;
            // The body is parsed as JSON; a non-JSON response makes JObject.Parse throw.
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            // The site is stopped before its directory is deleted.
            Run("stop");
            Client.Dispose();
            // The parent of SiteDir is the temporary directory that also holds runDir.
            Directory.Delete(Path.GetDirectoryName(SiteDir), true);
        }
    }
}
