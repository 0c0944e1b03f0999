using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ElsaviaDevice;

namespace ElsaviaCom.Tests.Device
{
    /// <summary>The device stand-in (stubs/ElsaviaDevice) hosted in the test process on a free loopback port.</summary>
    public sealed class StandIn : IDisposable
    {
        public readonly ElsaviaDevice.Device Device = new ElsaviaDevice.Device();
        public readonly TcpServer Tcp;
        /// <summary>
        /// Port 0 picks a free loopback port. Port reports the one actually bound.
        /// </summary>
        public StandIn() { Tcp = new TcpServer(Device, 0); }
        public int Port => Tcp.Port;
        public void Dispose() { Tcp.Dispose(); }
    }

    /// <summary>A socat pty pair: the stand-in serves RTU on end A, the client opens end B (with the pty shim preloaded).</summary>
    public sealed class PtyPair : IDisposable
    {
        readonly Process _socat;
        /// <summary>
        /// A unique folder per pair keeps tests that run in parallel from sharing links.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "pty_" + Guid.NewGuid().ToString("N"));
        public string A => Path.Combine(_dir, "a");
        public string B => Path.Combine(_dir, "b");

        public PtyPair()
        {
            Directory.CreateDirectory(_dir);
            // raw and echo=0 pass bytes through unchanged and never echo them back. link= makes
            // the two symlinks.
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}") { UseShellExecute = false });
            // Wait up to 5 s (50 x 100 ms) for socat to create both links.
            for (int i = 0; i < 50 && !(File.Exists(A) && File.Exists(B)); i++) Thread.Sleep(100);
            if (!File.Exists(B)) throw new InvalidOperationException("socat made no pty pair");
        }

        public void Dispose()
        {
            // Kill throws if socat already exited. That is ignored so the folder is still removed.
            try { _socat.Kill(); _socat.WaitForExit(2000); } catch (Exception) { }
            try { Directory.Delete(_dir, true); } catch (Exception) { }
        }
    }
}
