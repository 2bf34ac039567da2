/*
 * Runs the update check against a local stub server. UpdateSite starts the stub on a free loopback
 * port and routes HttpClient through it as a proxy, so the app's update request reaches the stub,
 * which reports the version given.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using BrisaTec.Library;
using Xunit;

namespace BrisaTec.Tests
{
    /// <summary>stubs/UpdateServer started as a child process, reached through the device's proxy setting.</summary>
    sealed class UpdateSite : IDisposable
    {
        readonly Process server;
        readonly IWebProxy old = HttpClient.DefaultProxy;

        public UpdateSite(string version)
        {
            // Binding to port 0 lets the system pick a free port, which is released again so the
            // server can take it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = Process.Start(new ProcessStartInfo("dotnet", $"UpdateServer.dll {port} {version}") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true });
            // Waits for the server's first output line before any request is made.
            server.StandardOutput.ReadLine();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            // Restores the proxy that was in place before this site was created.
            HttpClient.DefaultProxy = old;
        }
    }

    public class UpdateTests
    {
        [Fact]
        public void NewerVersionPromptsAtLaunchAndOnReturnAndOpensTheSite()
        {
            using var site = new UpdateSite("9.9");
            using var phone = new Phone();
            Assert.Contains("dialog: 升级提示 / 发现新版本，到官网下载吗？", phone.Screen());
            Assert.Contains("browser: http://www.beautify.example/brisatec/index.aspx", phone.Run("dialog 是"));
            Assert.Contains("dialog: 升级提示 / 发现新版本，到官网下载吗？", phone.Run("tap btnMainAbout", "back", "screen"));
        }

        static int Check(string nowVersion)
        {
            // state is 1 when a newer version was found and 0 when none was found or the check
            // failed.
            var check = new CheckUpdate { nowVersion = nowVersion };
            check.checkUpdate();
            return check.state;
        }

        [Fact]
        public void OnlyANewerVersionCounts()
        {
            using (new UpdateSite("1.10"))
            {
                // 1.10 counts as newer than 1.9, so the parts are compared as numbers rather than
                // as text.
                Assert.Equal(1, Check("1.9"));
                Assert.Equal(0, Check("1.10"));
                Assert.Equal(0, Check("2.0"));
            }
            var old = HttpClient.DefaultProxy;
            // No server stands behind this proxy, so the request fails and the check reports 0.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
            Assert.Equal(0, Check("1.0"));
            HttpClient.DefaultProxy = old;
        }
    }
}
