using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;

namespace Lanravia.Shop.Tests
{
    /// <summary>
    /// 以 start.sh 的方式在回环端口上启动真实站点，测试结束时停止
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root;
        public readonly string BaseUrl;
        readonly string runDir;
        public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(3) };

        public SiteFixture()
        {
            Root = FindRoot();
            runDir = Path.Combine(Path.GetTempPath(), "lanravia-site-" + Guid.NewGuid().ToString("N"));
            int port = 18000 + new Random().Next(1000);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            Run("", port);
        }

        static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir);
            return dir ?? throw new InvalidOperationException("start.sh not found");
        }

        void Run(string arg, int port)
        {
            var psi = new ProcessStartInfo("bash", "start.sh " + arg) { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["NO_BUILD"] = "1";
            psi.EnvironmentVariables["PORT"] = port.ToString();
            psi.EnvironmentVariables["FCGI_PORT"] = (port + 1000).ToString();
            psi.EnvironmentVariables["RUN_DIR"] = runDir;
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("start.sh " + arg + " failed: " + output);
            }
        }

        public HttpResponseMessage Get(string path) => Client.GetAsync(BaseUrl + path.TrimStart('/')).Result;

        public void Dispose()
        {
            Run("stop", 0);
            Client.Dispose();
        }
    }
}
