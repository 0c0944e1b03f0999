/*
 * Serves info.xml, info.json and setup.exe from an HttpListener on a free loopback port, on a
 * background thread; any other path gets a 404. The tests check that BeginCheckForUpdate parses
 * both formats and drops blank change items. They also check that a missing file is reported as
 * failed, and that BeginDownloading, run on an STA thread for its progress dialog, saves exactly
 * the served setup bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GalroRa.WinMLib.SoftwareUpdater;
using Xunit;

namespace ElsaviaCom.Tests.Libs
{
    /// <summary>SoftwareUpdater against a small web server on 127.0.0.1.</summary>
    public class SoftwareUpdaterTests : IDisposable
    {
        private readonly HttpListener _http = new HttpListener();
        private readonly string _host;
        private readonly byte[] _setup = new byte[200000];

        public SoftwareUpdaterTests()
        {
            // A free port is found by binding a TcpListener to port 0, reading the port it was
            // given, and releasing it for the HttpListener.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            _host = "127.0.0.1:" + port;
            // The fixed seed 5 makes the 200000-byte setup file repeatable, so the download can be
            // compared byte for byte.
            new Random(5).NextBytes(_setup);
            _http.Prefixes.Add("http://" + _host + "/");
            _http.Start();
            // A background thread does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_http.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once the listener is stopped in Dispose, which ends the loop.
                try { c = _http.GetContext(); } catch { return; }
                string path = c.Request.Url.AbsolutePath;
                // SetupFileUrl carries no scheme. The blank " " item and the empty JSON item are
                // there to show that the parser drops them.
                byte[] body =
                    path == "/info.xml" ? Encoding.UTF8.GetBytes(
                        "<Software><Id>ELSAVIA-COM</Id><Version>2.1.0</Version><ReleaseDate>2024-05-01</ReleaseDate>" +
                        "<SetupFileUrl>" + _host + "/setup.exe</SetupFileUrl><ChangesList><Item>Fix A</Item><Item> </Item><Item>Fix B</Item></ChangesList></Software>") :
                    path == "/info.json" ? Encoding.UTF8.GetBytes(
                        "{\"Id\":\"ELSAVIA-COM\",\"Version\":\"2.2.0\",\"ReleaseDate\":\"2024-06-01\",\"SetupFileUrl\":\"" + _host + "/setup.exe\"," +
                        "\"ChangesList\":[{\"Version\":\"2.2.0\",\"Items\":[\"New C\",\"\"]}]}") :
                    path == "/setup.exe" ? _setup : null;
                // Any other path gets a 404, for example /none.xml in the failing check.
                c.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    // The content length is set before the body is written.
                    c.Response.ContentLength64 = body.Length;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                }
                c.Response.Close();
            }
        }

        public void Dispose()
        {
            // Stop ends IsListening and unblocks GetContext in Serve.
            _http.Stop();
            _http.Close();
        }

        private static SoftwareInfo Check(SoftwareUpdater updater)
        {
            SoftwareInfo info = null;
            var done = new ManualResetEventSlim();
            // The second argument is passed back to the callback unchanged, which the assertion
            // checks.
            updater.BeginCheckForUpdate((i, data) => { info = i; Assert.Equal("caller", data); done.Set(); }, "caller");
            Assert.True(done.Wait(20000), "no callback");
            // A failed check puts its exception into the assertion message.
            Assert.False(info.IsFailed, info.Exception?.ToString());
            return info;
        }

        [Fact]
        public void CheckForUpdateReadsXmlAndJson()
        {
            var xml = Check(new SoftwareUpdater("ElsaviaComTest", "http://" + _host + "/info.xml"));
            Assert.Equal("2.1.0", xml.Version);
            Assert.Equal("2024-05-01", xml.ReleaseDate);
            Assert.Equal(_host + "/setup.exe", xml.SetupFileUrl);
            // The blank " " item is dropped.
            Assert.Equal(new[] { "Fix A", "Fix B" }, xml.ChangesList);

            var json = Check(new SoftwareUpdater("ElsaviaComTest", "http://" + _host + "/info.json"));
            Assert.Equal("ELSAVIA-COM", json.Id);
            Assert.Equal("2.2.0", json.Version);
            // The JSON list is flattened: each version entry becomes "Version:<version>" followed
            // by its non-empty items.
            Assert.Equal(new[] { "Version:2.2.0", "New C" }, json.ChangesList);

            var missing = new SoftwareUpdater("ElsaviaComTest", "http://" + _host + "/none.xml");
            SoftwareInfo failed = null;
            var done = new ManualResetEventSlim();
            missing.BeginCheckForUpdate((i, d) => { failed = i; done.Set(); }, null);
            Assert.True(done.Wait(20000));
            Assert.True(failed.IsFailed);
        }

        [Fact]
        public void DownloadingSavesTheSetupFile()
        {
            // A unique folder name keeps runs from sharing a download location.
            string folder = "ElsaviaComTest" + Guid.NewGuid().ToString("N");
            var updater = new SoftwareUpdater(folder, "http://" + _host + "/info.xml");
            // The download is started only after a successful check.
            Check(updater);
            UpdatePackageInfo package = null;
            var done = new ManualResetEventSlim();
            // BeginDownloading shows the modal progress dialog until the download completes
            var ui = new Thread(() => updater.BeginDownloading((p, d) => { package = p; done.Set(); }, null));
            // The progress dialog is a Windows Forms window, which needs an STA thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(done.Wait(30000), "download did not complete");
            // The thread must also end, which shows the modal dialog closed after the callback.
            Assert.True(ui.Join(10000), "progress dialog still open");
            try
            {
                Assert.False(package.IsFailed, package.Excetion?.ToString());
                Assert.Equal(updater.SetupFileLocalPath, package.PathToFile);
                Assert.Equal(_setup, File.ReadAllBytes(updater.SetupFileLocalPath));
            }
            finally
            {
                File.Delete(updater.SetupFileLocalPath);
                // The folder is the path up to its last backslash. It is deleted without the
                // recursive flag, so it must already be empty once the file is removed.
                Directory.Delete(updater.SetupFileLocalPath.Substring(0, updater.SetupFileLocalPath.LastIndexOf('\\')));
            }
        }
    }
}
