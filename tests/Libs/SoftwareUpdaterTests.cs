/*
 * Runs SoftwareUpdater against a local HTTPS server and checks both that update info is read from
 * XML and JSON and that the setup file downloads byte for byte. The constructor prepares
 * everything: it reserves a free loopback port, makes a self-signed certificate with openssl in
 * the directory Mono reads, pins that certificate's hash in the global validation callback, and
 * starts a background thread serving three fixed paths. Check wraps the asynchronous update check
 * in a blocking wait. Dispose stops the listener, clears the callback and deletes the certificate
 * files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using GalroRa.WinMLib.SoftwareUpdater;
using Xunit;

namespace ElsaviaCom.Tests.Libs
{
    /// <summary>SoftwareUpdater against a small HTTPS server on 127.0.0.1, with a certificate made by openssl that this test alone trusts.</summary>
    public class SoftwareUpdaterTests : IDisposable
    {
        /// <summary>
        /// One listener per test instance, stopped and closed in Dispose, which also ends the Serve
        /// thread.
        /// </summary>
        private readonly HttpListener _http = new HttpListener();
        private readonly string _host;
        /// <summary>
        /// Filled from Random(5) so the payload is the same on every run and can be compared byte
        /// for byte after download.
        /// </summary>
        private readonly byte[] _setup = new byte[200000];
        // Mono's HttpListener takes the certificate of an https port from these files
        private readonly string _cer, _pvk;

        public SoftwareUpdaterTests()
        {
            // Binding to port 0 lets the OS choose a free port, which is then released for the
            // HTTPS listener.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            _host = "127.0.0.1:" + port;
            new Random(5).NextBytes(_setup);
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            Directory.CreateDirectory(dir);
            _cer = Path.Combine(dir, port + ".cer");
            _pvk = Path.Combine(dir, port + ".pvk");
            string key = Path.Combine(dir, port + ".pem");
            OpenSsl("req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 -keyout " + key + " -outform DER -out " + _cer);
            // The key is converted to an unencrypted PVK, and the intermediate PEM key is then
            // deleted.
            OpenSsl("rsa -in " + key + " -outform PVK -pvk-none -out " + _pvk);
            File.Delete(key);
            string thumbprint = new X509Certificate2(_cer).GetCertHashString();
            // The callback is process-wide, so besides chains without errors it accepts only a
            // certificate whose hash matches the one just generated.
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None || cert.GetCertHashString() == thumbprint;
            _http.Prefixes.Add("https://" + _host + "/");
            _http.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_http.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once the listener is stopped, and returning here ends the
                // background thread.
                try { c = _http.GetContext(); } catch { return; }
                string path = c.Request.Url.AbsolutePath;
                // The XML includes a blank change item and the JSON an empty one, so the tests can
                // check that both are dropped.
                byte[] body =
                    path == "/info.xml" ? Encoding.UTF8.GetBytes(
                        "<Software><Id>ELSAVIA-COM</Id><Version>2.1.0</Version><ReleaseDate>2024-05-01</ReleaseDate>" +
                        "<SetupFileUrl>" + _host + "/setup.exe</SetupFileUrl><ChangesList><Item>Fix A</Item><Item> </Item><Item>Fix B</Item></ChangesList></Software>") :
                    path == "/info.json" ? Encoding.UTF8.GetBytes(
                        "{\"Id\":\"ELSAVIA-COM\",\"Version\":\"2.2.0\",\"ReleaseDate\":\"2024-06-01\",\"SetupFileUrl\":\"" + _host + "/setup.exe\"," +
                        "\"ChangesList\":[{\"Version\":\"2.2.0\",\"Items\":[\"New C\",\"\"]}]}") :
                    path == "/setup.exe" ? _setup : null;
                // Any other path gets 404 with no body, which drives the failed-check case.
                c.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    c.Response.ContentLength64 = body.Length;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                }
                c.Response.Close();
            }
        }

        private static void OpenSsl(string args)
        {
            // Standard error is read to the end before WaitForExit, so a full pipe cannot block
            // openssl from exiting.
            using (var p = Process.Start(new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        public void Dispose()
        {
            _http.Stop();
            _http.Close();
            ServicePointManager.ServerCertificateValidationCallback = null;
            File.Delete(_cer);
            File.Delete(_pvk);
        }

        /// <summary>
        /// Blocks until the callback fires, checks that the state object "caller" is passed back
        /// unchanged, and fails with the exception text if the check failed.
        /// </summary>
        private static SoftwareInfo Check(SoftwareUpdater updater)
        {
            SoftwareInfo info = null;
            var done = new ManualResetEventSlim();
            updater.BeginCheckForUpdate((i, data) => { info = i; Assert.Equal("caller", data); done.Set(); }, "caller");
            Assert.True(done.Wait(20000), "no callback");
            Assert.False(info.IsFailed, info.Exception?.ToString());
            return info;
        }

        [Fact]
        public void CheckForUpdateReadsXmlAndJson()
        {
            var xml = Check(new SoftwareUpdater("ElsaviaComTest", "https://" + _host + "/info.xml"));
            Assert.Equal("2.1.0", xml.Version);
            Assert.Equal("2024-05-01", xml.ReleaseDate);
            Assert.Equal(_host + "/setup.exe", xml.SetupFileUrl);
            // The blank " " item is not in the result.
            Assert.Equal(new[] { "Fix A", "Fix B" }, xml.ChangesList);

            var json = Check(new SoftwareUpdater("ElsaviaComTest", "https://" + _host + "/info.json"));
            Assert.Equal("ELSAVIA-COM", json.Id);
            Assert.Equal("2.2.0", json.Version);
            // JSON change lists are flattened into a version header followed by its items, and the
            // empty item is dropped.
            Assert.Equal(new[] { "Version:2.2.0", "New C" }, json.ChangesList);

            var missing = new SoftwareUpdater("ElsaviaComTest", "https://" + _host + "/none.xml");
            SoftwareInfo failed = null;
            var done = new ManualResetEventSlim();
            missing.BeginCheckForUpdate((i, d) => { failed = i; done.Set(); }, null);
            Assert.True(done.Wait(20000));
            // /none.xml returns 404, which must surface as IsFailed and not as a missing callback.
            Assert.True(failed.IsFailed);
        }

        [Fact]
        public void DownloadingSavesTheSetupFile()
        {
            // A GUID suffix gives each run its own folder name.
            string folder = "ElsaviaComTest" + Guid.NewGuid().ToString("N");
            var updater = new SoftwareUpdater(folder, "https://" + _host + "/info.xml");
            // The check runs first, loading the info whose SetupFileUrl points at /setup.exe.
            Check(updater);
            UpdatePackageInfo package = null;
            var done = new ManualResetEventSlim();
            // BeginDownloading shows the modal progress dialog until the download completes
            var ui = new Thread(() => updater.BeginDownloading((p, d) => { package = p; done.Set(); }, null));
            // The progress dialog is a WinForms window, so it runs on its own STA thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(done.Wait(30000), "download did not complete");
            // The join confirms that the dialog closed after completion, not just that the
            // callback ran.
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
                // The non-recursive delete removes only the folder holding the setup file; it
                // succeeds because that file was deleted on the line above.
                Directory.Delete(updater.SetupFileLocalPath.Substring(0, updater.SetupFileLocalPath.LastIndexOf('\\')));
            }
        }
    }
}
